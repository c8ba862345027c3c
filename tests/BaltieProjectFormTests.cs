/*
 * Runs the project form to its end with a timer that presses space via xdotool, then runs it again
 * and closes it early, checking each figure's place.
 */
using System.Diagnostics;
using System.Windows.Forms;
using BaltieProject;
using SGP.XSpace;
using Xunit;

public class BaltieProjectFormTests
{
  /// <summary>
  /// Gives x,y,direction per figure in list order, joined by spaces, such as 0,0,0 1,0,0 2,0,0.
  /// </summary>
  private static string Places(BaltieProjectForm form) =>
    string.Join(" ", form.BaltieSpace.Balties.ConvertAll(baltie => $"{baltie.X},{baltie.Y},{baltie.Direction}"));

  [Fact]
  public void FiguresWalkFourRoundsBackToTheStartThenAKeyEndsIt()
  {
    BaltieProjectForm form = null;
    Timer timer = new Timer { Interval = 1000, Enabled = true };
    timer.Tick += (sender, e) =>
    {
      form = (BaltieProjectForm)Application.OpenForms[0];
      Process.Start("xdotool", "search --name \"3x balt\" windowfocus key space");
    };
    // Blocks until the form closes, with the timer resending the key every second meanwhile.
    BaltieProjectForm.Main();
    timer.Dispose();
    Assert.Equal("0,0,0 1,0,0 2,0,0", Places(form));
  }

  [Fact]
  public void ClosingTheWindowMidRunEndsTheFiguresQuietly()
  {
    // Ends the last run; drops its quit.
    XSpace.JoinAnimationThreads();
    Application.DoEvents();
    BaltieProjectForm form = new BaltieProjectForm();
    Timer timer = new Timer { Interval = 3000, Enabled = true };
    // Closing destroys the panel handle, so the next Sync in each figure thread throws and that
    // thread ends.
    timer.Tick += (sender, e) => form.Close();
    Application.Run(form);
    timer.Dispose();
    XSpace.JoinAnimationThreads();
    Assert.NotEqual("0,0,0 1,0,0 2,0,0", Places(form));
  }
}
