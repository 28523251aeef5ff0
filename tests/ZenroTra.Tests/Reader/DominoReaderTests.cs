using System;
using System.IO;
using Xunit;

namespace ZenroTra.Tests.Reader
{
    /// <summary>DominoReader on the Domino stand-in, whose server data folder is DOMINO_DATA.</summary>
    public class DominoReaderTests
    {
        [Fact]
        public void ServerMailboxListAndSizeComeFromTheDataFolder()
        {
            string strData = Path.Combine(Path.GetTempPath(), "domino_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strData, "mail"));
            File.WriteAllText(Path.Combine(strData, "mail", "jsmith.nsf"), "Title: John\n");
            File.WriteAllText(Path.Combine(strData, "names.nsf"), "");
            Environment.SetEnvironmentVariable("DOMINO_DATA", strData);
            try
            {
                var objReader = new DominoReader.DominoReader();

                Assert.Equal(new object[] { Path.Combine("mail", "jsmith.nsf"), "names.nsf" }, objReader.GetDominoMailboxList("Domino01/Acme", "secret").ToArray());
                Assert.Empty(objReader.GetDominoMailboxList("Domino01/Acme", ""));
                Assert.Equal(12.0, objReader.GetMailboxSize("Domino01/Acme", "secret", Path.Combine("mail", "jsmith.nsf")));
                Assert.Equal(0.0, objReader.GetMailboxSize("Domino01/Acme", "secret", "missing.nsf"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DOMINO_DATA", null);
                Directory.Delete(strData, true);
            }
        }

        [Fact]
        public void ClientBuildVersionAndPasswordCheckGoThroughTheNotesSession()
        {
            var objReader = new DominoReader.DominoReader();

            Assert.Equal(Domino.NotesSession.BUILD_VERSION, objReader.GetLNBuildVersion(""));
            Assert.True(objReader.VaidateLNClientPass("secret"));
            Assert.False(objReader.VaidateLNClientPass(""));
        }
    }
}
