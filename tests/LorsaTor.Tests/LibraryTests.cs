/*
 * Calls the BLL and DAL classes directly against the database, each test with a fresh device code.
 * Each test then checks the rows they leave: what insert stores, what it skips, and the table
 * shape that updateSequence builds.
 */
using System;
using LorsaTor.Model;
using Xunit;

namespace LorsaTor.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AlarmInsertStoresTheMessageAndDropsAnEmptyOne()
        {
            string devCode = Db.NewDevCode();
            LorsaTor.BLL.Alarm.getInstance().insert(new Alarm { DEVCODE = devCode, ALARM = "断线", LOGTIME = new DateTime(2026, 1, 2, 3, 4, 5) });
            LorsaTor.BLL.Alarm.getInstance().insert(new Alarm { DEVCODE = devCode, ALARM = "" });
            // The empty message and the null alarm must both be skipped without throwing, as the
            // count of one below requires.
            LorsaTor.BLL.Alarm.getInstance().insert(null);

            Assert.Equal(1L, Db.Scalar("select count(*) from BRCJ_ALARM where DEVCODE=@d", ("@d", devCode)));
            Assert.Equal("断线", Db.Scalar("select MESSAGE from BRCJ_ALARM where DEVCODE=@d and LOGTIME='2026-01-02 03:04:05'", ("@d", devCode)));
        }

        [Fact]
        public void BrcjInsertStoresAReadingAndDropsAnEmptyOne()
        {
            string devCode = Db.NewDevCode();
            LorsaTor.BLL.BRCJ.getInstance().insert(new BRCJ { DEVCODE = devCode, CELL = 80, SEDIMENTATION = 1.5f, TEMPERATURE = 0, UPTIME = DateTime.Now });
            // The first reading's temperature is also 0, so zero temperature alone doesn't make a
            // reading empty; this one, with no cell and zero sedimentation too, must not be
            // stored.
            LorsaTor.BLL.BRCJ.getInstance().insert(new BRCJ { DEVCODE = devCode, SEDIMENTATION = 0, TEMPERATURE = 0 });

            Assert.Equal(1L, Db.Scalar("select count(*) from BRCJ_DATA where DEVCODE=@d", ("@d", devCode)));
            // 1.5 is exact as a float, so exact equality on the value read back holds.
            Assert.Equal(1.5f, Convert.ToSingle(Db.Scalar("select SEDIMENTATION from BRCJ_DATA where DEVCODE=@d and CELL='80'", ("@d", devCode))));
        }

        [Fact]
        public void BrInsertStoresAMissingVoltageOrCurrentAsNull()
        {
            string devCode = Db.NewDevCode();
            // The collection initializers call Add on VOLTAGES and ELECTRICITYS, so a new BR must
            // already hold those lists; each null must reach its numbered column as SQL NULL.
            LorsaTor.BLL.BR.getInstance().insert(new System.Collections.Generic.List<BR> { new BR { DEVCODE = devCode, VOLTAGES = { 220f, null }, ELECTRICITYS = { null, 1.5f }, UPTIME = DateTime.Now } });

            Assert.Equal(1L, Db.Scalar("select count(*) from data_elec where devcode=@d and voltage1=220 and voltage2 is null and electricity1 is null and electricity2=1.5", ("@d", devCode)));
        }

        [Fact]
        public void UpdateSequenceRebuildsTheIdAsFirstAutoIncrementKey()
        {
            string devCode = Db.NewDevCode();
            LorsaTor.BLL.BRCJ.getInstance().insert(new BRCJ { DEVCODE = devCode, SEDIMENTATION = 2.5f });
            LorsaTor.BLL.Alarm.getInstance().insert(new Alarm { DEVCODE = devCode, ALARM = "x" });

            // Called after rows exist, so the rebuild must keep them: SEDIMENTATION still reads
            // 2.5 and the alarm row gets a positive DBID.
            new LorsaTor.DAL.BRCJ().updateSequence("DBID");
            new LorsaTor.DAL.Alarm().updateSequence("DBID");

            foreach (string table in new[] { "BRCJ_DATA", "BRCJ_ALARM" })
            {
                const string column = "select {0} from information_schema.columns where table_schema=database() and table_name=@t and column_name='DBID'";
                Assert.Equal(1UL, Convert.ToUInt64(Db.Scalar(string.Format(column, "ordinal_position"), ("@t", table))));
                Assert.Equal("PRI", Db.Scalar(string.Format(column, "column_key"), ("@t", table)));
                Assert.Equal("auto_increment", Db.Scalar(string.Format(column, "extra"), ("@t", table)));
            }
            Assert.Equal(2.5f, Convert.ToSingle(Db.Scalar("select SEDIMENTATION from BRCJ_DATA where DEVCODE=@d", ("@d", devCode))));
            Assert.Equal(1L, Db.Scalar("select count(*) from BRCJ_ALARM where DEVCODE=@d and DBID > 0", ("@d", devCode)));
        }
    }
}
