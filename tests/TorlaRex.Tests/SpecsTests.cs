/*
 * Reads spec tables from SpecsData built with (false, true). It checks every field of the R1
 * temperature table's first row, then the first row of the INcphcpm table, whose unit is cpm and
 * whose wire count stays 0.
 */
using BxCommonInterface;
using Xunit;

namespace TorlaRex.Tests
{
    public class SpecsTests
    {
        [Fact]
        public void SpecsTablesGiveTheirRows()
        {
            Specs[] specs = new SpecsData(false, true).GetMC6R1TemperatureSpecs();
            Specs first = specs[0];

            Assert.Equal(IOMethods.R2Only, first.IOMethod);
            Assert.Equal(100.0, (double)first.High);
            Assert.Equal("ohm", first.Unit);
            Assert.Equal(0.016, (double)first.BasicError);
            Assert.Equal(SensorFamilies.ITS90, first.SensorFamily);
            Assert.Equal(3, first.WireCount);
            // A row given with seven values keeps the defaults for the rest.
            Specs cpm = new SpecsData(false, true).GetMC6INcphcpmSpecs()[0];
            Assert.Equal("cpm", cpm.Unit);
            Assert.Equal(0, cpm.WireCount);
        }
    }
}
