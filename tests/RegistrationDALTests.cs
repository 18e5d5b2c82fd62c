/*
 * Tests RegistrationDAL against a local HTTP server, which the AdminServerRunning fixture starts
 * once for the test class and which refuses registrations. The tests also check that a saved
 * registration is read back from tblSoftwareRegistrations.
 */
using System;
using System.Net;
using AdminServerStandIn;
using BillerLite.DAL.Registration;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    /// <summary>
    /// xUnit creates this fixture before the class's tests, which starts the server. It calls
    /// Dispose after all of those tests have run, and Dispose closes the listener.
    /// </summary>
    public sealed class AdminServerRunning : IDisposable
    {
        readonly HttpListener listener = AdminServer.Start();

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class RegistrationDALTests : TestDatabase, IClassFixture<AdminServerRunning>
    {
        readonly RegistrationDAL dal = new RegistrationDAL();

        [Fact]
        public void TheAdminServerRefusesARegistrationAndNothingIsSaved()
        {
            // The server's refusal comes back as a ValidationError and nothing is written. The
            // local read and the duplicate check then find no registration, and the server lookup
            // returns null.
            var added = dal.AddRegistration(new tblSoftwareRegistration { EMailID = "a@b.in", Password = "secret", FullName = "Asha" }, "secret");
            Assert.Equal(eExecutionResult.ValidationError, added.ExecutionResult);
            Assert.Contains("server is not accepting the registration", added.ValidationError);
            Assert.Null(dal.GetSavedRegistration());
            Assert.False(dal.IsDuplicateRecord("a@b.in", "R-1"));
            Assert.Null(dal.GetRegistrationFromAdmin("a@b.in", "secret"));
        }

        [Fact]
        public void TheSavedRegistrationIsReadFromTheDatabase()
        {
            // Writes the row directly so that reading it back does not involve the server.
            using (var db = new dbBillerEntities())
            {
                db.tblSoftwareRegistrations.Add(new tblSoftwareRegistration { EMailID = "a@b.in", FullName = "Asha", RegistrationNo = "R-1", rcdt = DateTime.Now });
                db.SaveChanges();
            }
            var saved = dal.GetSavedRegistration();
            Assert.Equal(("a@b.in", "Asha", "R-1"), (saved.EMailID, saved.FullName, saved.RegistrationNo));
        }
    }
}
