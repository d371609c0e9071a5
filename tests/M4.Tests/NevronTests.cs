using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Xunit;

namespace M4.Tests
{
    [Collection("Program")]
    public class NevronTests
    {
        [Fact]
        public void CommandChosenFromMenuRaisesItsClick()
        {
            // made and clicked on the UI thread, as every control
            Ui.Run(() =>
            {
                var menu = new NMenuBar();
                var file = new NCommand();
                var open = new NCommand();
                file.Commands.Add(open);
                menu.Commands.Add(file);
                NCommand chosen = null;
                open.Click += (s, e) => chosen = e.Command;
                // the parent command has a handler too, so chosen ends as open only if the click
                // raised on open is the one that counts
                file.Click += (s, e) => chosen = file;

                open.PerformClick();

                Assert.Same(open, chosen);
                menu.Dispose();
            });
        }
    }
}
