/*
 * Describes a backend: application ID, backend URL, logo URL and three color strings. Every
 * property is a DataMember, so a DataContract serializer reads and writes all six.
 */
using System;
using System.Runtime.Serialization;

namespace MelriTix.Core.Models
{
    [DataContract]
    public class BackendDetails
    {
        [DataMember]
        public int ApplicationId { get; set; }
        [DataMember]
        public string BackendUrl { get; set; }
        [DataMember]
        public string LogoUrl { get; set; }
        [DataMember]
        public string Color1 { get; set; }
        [DataMember]
        public string Color2 { get; set; }
        [DataMember]
        public string Color3 { get; set; }

        public BackendDetails() { }
    }
}
