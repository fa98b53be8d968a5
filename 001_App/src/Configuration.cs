/*
 * Holds the app's fetched data as static, app-wide properties and marks each fetch as finished.
 * Each setter stores its list or profile in a private field, then sets IsCompleted on the matching
 * stats object in Helpers.HttpService. For most setters it also writes a console line. Getters
 * return the stored value, or null until its setter has run.
 */
using Data.ViewModel.Mobile;
using System;
using System.Collections.Generic;

namespace App
{
    public static partial class Configuration
        {
            /// <summary>
            /// These fields are static, so one copy is shared by the whole app and is replaced
            /// wholesale on each set.
            /// </summary>
            static ClientViewModel client;

            static List<ClientOrderServiceViewModel> orderServices;


            static List<WorkerViewModel> workers;
            static List<ServiceViewModel> services;
            static List<ProductViewModel> products;
            static List<EventViewModel> events;
            static List<AdsViewModel> ads;
            static UserViewModel user;
            /// <summary>
            /// User is read-only here; nothing in this file assigns user, so it stays null unless set
            /// elsewhere in this partial class.
            /// </summary>
            public static UserViewModel User { get { return user; } }
            public static ClientViewModel Client { 
                get { return client; } 
                set {
                    client = value;
                    // IsCompleted becomes true even when value is null, so it signals that a set
                    // happened, not that data arrived.
                    Helpers.HttpService.ClientSimpleProfileStats.IsCompleted = true;
                    Console.WriteLine("ClientSimpleProfileStats Completed");
                }
            }
            public static List<ClientOrderServiceViewModel> OrderServices { get { return orderServices; }
                set
                {
                    // The field is assigned before the flag is raised, so code that checks
                    // ClientOrdersStats.IsCompleted and then reads OrderServices gets the stored
                    // list.
                    orderServices = value;
                    Helpers.HttpService.ClientOrdersStats.IsCompleted = true;
                    Console.WriteLine("ClientOrdersStats Completed");
                }
            }
            public static List<WorkerViewModel> Workers { get { return workers; }
                set
                {
                    workers = value;
                    Helpers.HttpService.WorkerStats.IsCompleted = true;
                    Console.WriteLine("WorkerStats Completed");
                }
            }
            public static List<ServiceViewModel> Services { get { return services; }
                set
                {
                    services = value;
                    Helpers.HttpService.ServiceStats.IsCompleted = true;
                    Console.WriteLine("ServiceStats Completed");
                }
             }
            /// <summary>
            /// The stats object is EventStats, but the console line says "Events Completed".
            /// </summary>
            public static List<EventViewModel> Events { get { return events; }
                set
                {
                    events = value;
                    Helpers.HttpService.EventStats.IsCompleted = true;
                    Console.WriteLine("Events Completed");
                } 
            }
            public static List<ProductViewModel> Products { get { return products; }
                set
                {
                    products = value;
                    Helpers.HttpService.ProductStats.IsCompleted = true;
                    Console.WriteLine("Products Completed");
                }
            }


            public static List<AdsViewModel> Ads { get { return ads; } 
                set
                {
                    // Unlike the other setters, Ads marks AdsStats completed without writing a
                    // console line.
                    ads = value;
                    Helpers.HttpService.AdsStats.IsCompleted = true;
                }
            }
        }
}
