using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Xunit;

namespace IRShieldSetup.Tests
{
    public class PayloadTests
    {
        [Fact]
        public void SetupEmbedsPayloadWithProgramAtRoot()
        {
            // The install button asks for this resource name first and launches IRShield.exe from
            // the root of the extracted folder.
            var setup = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "IRShieldSetup.exe"));
            using (Stream zipStream = setup.GetManifestResourceStream("IRShield_Windows.zip"))
            {
                Assert.NotNull(zipStream);
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read))
                {
                    Assert.NotNull(archive.GetEntry("IRShield.exe"));
                }
            }
        }
    }
}
