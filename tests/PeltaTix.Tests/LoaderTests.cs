using System;
using System.IO;
using System.Reflection;
using BxCommonInterface;
using Xunit;

namespace PeltaTix.Tests
{
    public class LoaderTests
    {
        [Fact]
        public void LoaderCreatesTheDriverClassOfTheAssemblyFile()
        {
            // As the client's driver loader does: file BxDriver<X>.dll, class BxDriver<X>.Driver.
            string file = typeof(PeltaTix.Driver).Assembly.Location;
            Assert.Equal("BxDriverPeltaTix.dll", Path.GetFileName(file));
            object driver = Activator.CreateInstance(Assembly.LoadFrom(file).GetType("BxDriverPeltaTix.Driver", true));

            Assert.Equal("MC4", ((IDriver)driver).GetDriverInfo().SupportedCalibrator);
            Assert.IsAssignableFrom<ICalibrator>(driver);
        }
    }
}
