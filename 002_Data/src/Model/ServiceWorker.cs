/*
 * Join entity pairing a Worker with a Service it can perform. ServiceViewModel reads these rows to
 * list a service's worker IDs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class ServiceWorker
    {
        [Key]
        public Guid ID { get; set; }

        [ForeignKey(nameof(Worker))]
        public Guid? WorkerID { get; set; }
        public virtual Worker Worker { get; set; }

        [ForeignKey(nameof(Service))]
        public Guid? ServiceID { get; set; }
        public virtual Service Service { get; set; }
    }
}
