/*
 * Checks RowToModel.ToModel on one LibraryDevice row: columns map by name, unknown columns are
 * skipped, integer column types are converted, and DBNull keeps the model's own defaults.
 */
using NetStat.Helpers;
using NetStat.Models;
using System;
using System.Data;
using Xunit;

namespace NetStat.Tests
{
    public class RowToModelTests
    {
        [Fact]
        public void CopiesColumnsByNameAndConvertsTheirType()
        {
            DataTable table = new DataTable();
            table.Columns.Add("DeviceName");
            table.Columns.Add("PortA", typeof(UInt64));
            table.Columns.Add("Password");
            table.Columns.Add("ParentPort", typeof(long));
            table.Columns.Add("NotAProperty");
            DataRow row = table.NewRow();
            row["DeviceName"] = "Cam 1";
            row["PortA"] = 8080UL;
            row["Password"] = DBNull.Value;
            row["ParentPort"] = DBNull.Value;
            row["NotAProperty"] = "x";

            LibraryDevice device = RowToModel.ToModel<LibraryDevice>(row);

            Assert.Equal("Cam 1", device.DeviceName);
            // The unsigned 8080 reaches the int property through Convert.ChangeType.
            Assert.Equal(8080, device.PortA);
            Assert.Null(device.Password);
            // ParentPort was DBNull, so it keeps the model's default of 1.
            Assert.Equal(1, device.ParentPort);
        }
    }
}
