/*
 * Notification payload nesting a name, title, body and event ID. With member-name serialization,
 * the keys keep their underscores and the lowercase eventID.
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class NotificationViewModel
    {
        public NotificationContent Notification_Content { get; set; }
    }
    public class NotificationContent {
        public string Name { get; set; }
	    public string Title { get; set; }
	    public string Body { get; set; }
	    public CustomData Custom_Data { get; set; }
    }
    public class CustomData {
        public Guid eventID { get; set; }
    }
}
