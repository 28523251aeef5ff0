using System.Collections.Generic;
using CheckLDAP;
using Xunit;

namespace ZenroTra.Tests.Parts
{
    public class SetSMTPFormatTests
    {
        [Theory]
        [InlineData("firstname@domainname", "John@corp.com")]
        [InlineData("lastname@domainname", "Smith@corp.com")]
        [InlineData("FI.lastname@domainname", "J.Smith@corp.com")]
        [InlineData("FIlastname@domainname", "JSmith@corp.com")]
        [InlineData("LI.firstname@domainname", "S.John@corp.com")]
        [InlineData("firstname.LI@domainname", "John.S@corp.com")]
        [InlineData("firstnameLI@domainname", "JohnS@corp.com")]
        [InlineData("lastname.FI@domainname", "Smith.J@corp.com")]
        [InlineData("firstname.lastname@domainname", "John.Smith@corp.com")]
        [InlineData("firstnamelastname@domainname", "JohnSmith@corp.com")]
        [InlineData("lastname.firstname@domainname", "Smith.John@corp.com")]
        public void NotesNameBecomesAddressOfEachKnownPattern(string strFormat, string strExpected)
        {
            var objFormat = new SetSMTPFormat(strFormat, "corp.com", true);

            Assert.Equal(strExpected, objFormat.checkLDAPAddress("CN=John Smith/O=Org"));
        }

        [Fact]
        public void RecipientListResolvesEachNameAndKeepsRealAddresses()
        {
            var objFormat = new SetSMTPFormat("firstname.lastname@domainname", "corp.com", true);

            Assert.Equal("John.Smith@corp.com;Mary.Lee@corp.com", objFormat.checkLDAPAddress("John Smith/Org;Mary Lee/Org"));
            Assert.Equal("john@x.org", objFormat.checkLDAPAddress("<john@x.org>"));
            Assert.Equal("John.Smith@corp.com", objFormat.checkLDAPAddress("cn=John Smith/o=Org"));
        }

        [Fact]
        public void NamesTableMapsDirectoryNamesCaseInsensitively()
        {
            var objTable = new Dictionary<string, string> { { "CN=John Smith/O=Org", "jsmith@corp.com" } };
            var objFormat = new SetSMTPFormat(objTable, true);

            Assert.Equal("jsmith@corp.com", objFormat.checkLDAPAddress("cn=John Smith/o=Org"));
            Assert.Equal("jsmith@corp.com", objFormat.checkLDAPAddress("John Smith/Org@host"));
            Assert.Equal("CN=Nobody/O=Org", objFormat.checkLDAPAddress("CN=Nobody/O=Org"));
        }

        [Fact]
        public void NamesTableMapsCommaDistinguishedNames()
        {
            var objTable = new Dictionary<string, string> { { "CN=John Smith,OU=Sales,DC=corp,DC=local", "jsmith@corp.com" } };

            Assert.Equal("jsmith@corp.com", new SetSMTPFormat(objTable, true).checkLDAPAddress("CN=John Smith,OU=Sales,DC=corp,DC=local"));
        }

        [Fact]
        public void CheckOffPassesInputUntouched()
        {
            Assert.Equal(" CN=A B/O=C ", new SetSMTPFormat("firstname@domainname", "corp.com", false).checkLDAPAddress(" CN=A B/O=C "));
        }
    }
}
