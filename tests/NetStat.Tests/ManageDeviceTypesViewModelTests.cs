using NetStat.ViewModels;
using System.Data;
using Xunit;

namespace NetStat.Tests
{
    public class ManageDeviceTypesViewModelTests
    {
        [Fact]
        public void AddedTypeIsSelectedInTheFormThatRemoveReads()
        {
            ManageDeviceTypesViewModel viewModel = new ManageDeviceTypesViewModel();
            viewModel.ConfigurationTable = new DataTable();
            viewModel.ConfigurationTable.Columns.Add("DeviceType");
            viewModel.ConfigurationTable.Columns.Add("IsMain");
            viewModel.ConfigurationTable.Rows.Add("NVR", true);

            viewModel.AddDeviceTypePress.Execute(null);

            // RemoveRow takes (SelectedRow as DataRowView).Row; the log it writes on failure
            // belongs to a class that names WPF types, which Mono cannot load.
            DataRowView selected = Assert.IsType<DataRowView>(viewModel.SelectedRow);
            Assert.Same(viewModel.ConfigurationTable.Rows[1], selected.Row);
            Assert.Equal("NewDeviceType", selected["DeviceType"]);
        }
    }
}
