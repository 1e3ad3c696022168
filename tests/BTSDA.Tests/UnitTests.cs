using System.Globalization;
using System.Threading;
using Common;
using Xunit;

namespace BTSDA.Tests
{
    public class UnitTests
    {
        public UnitTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void CapacityFollowsChosenUnitAndDecimals()
        {
            // What UnitSet.OnApply stores: the low four bits of the picked unit.
            var su = new SystemUnit { Cap = (int)Unit.GetIndex("mAh") & 0xF, RadioCap = "2" };
            Assert.Equal("mAh", su.GetUnitStr(Unit.type.Capacity));
            Assert.Equal("1234.57", su.ToDisplayCapStr(1.234567));

            su.Cap = (int)Unit.GetIndex("Ah") & 0xF;
            Assert.Equal("Ah", su.GetUnitStr(Unit.type.UT_CAP));
            Assert.Equal("1.23", su.ToDisplayCapStr(1.234567));

            // No decimals set: those of the unit, two more on a range below 10 mA.
            su.RadioCap = "";
            Assert.Equal(4, su.GetRadio(Unit.type.UT_CAP, 1000));
            Assert.Equal(6, su.GetRadio(Unit.type.UT_CAP, 5));
            Assert.Equal("1.2", su.ToDisplayCapStr("1.2000", 1000, true));
        }

        [Fact]
        public void TimeFormats()
        {
            var su = new SystemUnit { Time = (int)Unit.UnitIndex.HHMMSS_2 };
            // Relative times are held in ms.
            Assert.Equal("1:02:03.456", su.ToDisplayTimeStr(3723456));
            Assert.Equal("25:01:01", SystemUnit.SetTimeDispaly(90061000, false));
            Assert.Equal("25:01", SystemUnit.SetTimeDispaly(90061000, false, false));
            su.Time = (int)Unit.UnitIndex._d_h_m_s;
            Assert.Equal("1-01:01:01", su.ToDisplayTimeStr(90061000));

            su.Time = (int)Unit.UnitIndex.MIN;
            su.RadioTime = "1";
            Assert.Equal("min", su.GetUnitStr(Unit.type.time));
            Assert.Equal("1.5", su.ToDisplayTimeStr(90000));

            Assert.Equal("2024-03-01 12:00:00", su.ToAbsTimeStr(new System.DateTime(2024, 3, 1, 12, 0, 0)));
            su.AbsTime = (int)Unit.UnitIndex.UNIT_MS;
            Assert.Equal("1970-01-01 00:01:01.500", su.ToAbsTimeStr(61.5));
        }

        [Fact]
        public void BaseValueConversions()
        {
            // DCIR = dV [V] / dI [A] is in ohm; the base is mOhm.
            Assert.Equal(50, SystemUnit.ToBaseValue(0.05, Unit.UnitIndex.DCIR), 9);
            Assert.Equal(212, SystemUnit.ToDisplayValue(100, Unit.UnitIndex.Fahrenheit), 9);
            Assert.Equal(100, SystemUnit.ToBaseValue(212, Unit.UnitIndex.Fahrenheit), 9);
            Assert.Equal(0.5, SystemUnit.ToBaseValue(500, Unit.UnitIndex.mA), 9);

            // A value shown in a text box without trailing zeros reads back (CycleConfig), also
            // with the unit that the exports append.
            string text = SystemUnit.ToDisplayValueStr(3.2, Unit.UnitIndex.VOLT, 1000, true, 0);
            Assert.Equal("3.2", text);
            Assert.Equal(3.2, SystemUnit.ToBaseValue(text + Unit.GetUnit(Unit.UnitIndex.VOLT), Unit.UnitIndex.VOLT), 9);
        }
    }
}
