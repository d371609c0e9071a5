using System.Linq;
using Xunit;

namespace M4.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void MainWindowBehindTheLicenceCheckShowsItsMenusAndTheDefaultMarketWatch()
        {
            var main = Session.Main;
            Assert.True(Ui.Run(() => main.m_MenuBar.Commands.Count) > 0);
            Assert.Equal("Default MW", Ui.Run(() => main.m_DocMan.Documents.First().Text));
        }
    }
}
