using System;
using IxvoTia.OfficeKit.Build;
using Xunit;

namespace IxvoTia.Tests.Part002
{
    public class BuildVersionTests
    {
        [Fact]
        public void AssemblyReferencingTheSameBuildOrNoneBelongsToTheVersion()
        {
            // this test assembly references the framework library of this very build
            Assert.True(BuildVersion.BelongsToSameVersion(typeof(BuildVersionTests).Assembly));
            // mscorlib does not reference it at all: valid as well
            Assert.True(BuildVersion.BelongsToSameVersion(typeof(object).Assembly));
            BuildVersion.EnsureSameVersion(typeof(BuildVersionTests).Assembly);
        }

        [Fact]
        public void LicenseDerivatIsSetOnceAndComparedExactly()
        {
            // null never counts as set
            LicenseDerivat.Value = null;
            Assert.False(LicenseDerivat.IsSetLicenseDerivat);
            Assert.True(LicenseDerivat.IsValid("Premium"));

            LicenseDerivat.Value = "Premium";
            Assert.True(LicenseDerivat.IsValid("Premium"));
            Assert.True(LicenseDerivat.IsValid(""));
            Assert.False(LicenseDerivat.IsValid("premium"));
            Assert.False(LicenseDerivat.IsValid("Standard"));
            Assert.Throws<InvalidProgramException>(() => LicenseDerivat.Value = "Standard");
        }
    }
}
