using System.Linq;
using DormeMex;
using DormeMex.commands;
using Xunit;

namespace AlviZo.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowBuildsTheWorkspaceInTheDefaultLayout()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Assert.NotNull(form.TreeWindow.DockPanel);
                Assert.NotNull(form.GridWindow.DockPanel);
                Assert.Equal(1, form.PortfolioManager.Strategies.Count);
                form.MainController.Commands.GetCommand(UICommandID.AddStrategy).Do();
                Assert.Equal("Strategy 2", form.PortfolioManager.Strategies[1].Name);
                Ui.Close(form);
            });
        }
    }
}
