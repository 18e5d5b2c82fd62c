/*
 * Entity row of a transport, which a sale may reference through its optional TransportID.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblTransport
    {
        public long TransportID { get; set; }
        public string TransportName { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    }
}
