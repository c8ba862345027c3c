/*
 * Animates three balties on one shared space. The form's own baltie and two new coloured ones are
 * reset to the origin facing direction 0, then moved onto side-by-side lanes. In each of four
 * rounds, two animation threads drive the first two balties while the calling thread drives the
 * yellow one. Each of those threads ends by waiting for the text "go" from the yellow baltie.
 * After the rounds, the program waits for a key, joins the animation threads and exits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Diagnostics;


using SGP;
using SGP.Baltie;
using SGP.XSpace;
using SGP.XControl;
using SGP.XUtility;


namespace BaltieProject
{
  public class BaltieProjectForm : BaltieForm
  {
    private Baltie baltie0;
    private Baltie baltie1;
    private Baltie baltie2;

    public BaltieProjectForm()
    {
      InitializeInstance();
    }

    [DebuggerHidden]
    public static void Main()
    {
      Application.EnableVisualStyles();
      Application.DoEvents();
      Application.Run(new BaltieProjectForm());
    }

    [DebuggerHidden]
    protected override void Animation(IXThread thisThread)
    {
      // The extra balties must be added before the reset loop below, or only the form's own baltie
      // would be reset.
      InitializeBalties();

      foreach (Baltie baltie in BaltieSpace.Balties)
      {
        baltie.SetPosition(0, 0, 0);
        baltie.Direction = 0;
      }

      // Without a debugger, thread aborts end quietly and other exceptions open a dialog; with one
      // attached, exceptions are left to reach the debugger.
      if (!Debugger.IsAttached)
        try
        {
          MainAnimationThread();
        }
        catch (ThreadAbortException)
        {}
        catch (XThreadAbortException)
        {}
        catch (Exception exception)
        {
          new XRtlExceptionDialog().ShowDialog(exception);
        }
      else
        MainAnimationThread();
        
      XSpace.JoinAnimationThreads();
      Application.Exit();
    }

    [DebuggerHidden]
    private void InitializeInstance()
    {
      PrepareBaltieSprite();

      Text = "3x baltík dráha - SGP Baltie 4 C#";
    }

    [DebuggerHidden]
    private void InitializeBalties()
    {
      baltie0 = this.Baltie;
      baltie1 = new Baltie(Color.FromArgb(0xFF, 0x24, 0x00));
      BaltieSpace.Add(baltie1);
      baltie2 = new Baltie(Color.Yellow);
      BaltieSpace.Add(baltie2);
    }

    private void MainAnimationThread()
    {
      //  úvodní postavení baltíků
      baltie1.TurnRight();
      // Turn right, step, turn left shifts a baltie sideways while keeping its heading, so baltie1
      // sits one step over and baltie2 two steps over.
      baltie1.Go();
      baltie1.TurnLeft();

      baltie2.TurnRight();
      baltie2.Go(2);
      baltie2.TurnLeft();

      baltie0.Show();
      baltie1.Show();
      baltie2.Show();

      // 4 opakování úlohy
      for (int i = 0; i < 4; ++i) {
        // program na souběžnou druhou dráhu
        XAnimationThread baltie0Thread = new XAnimationThread(Baltie0AnimationThread);
        XAnimationThread baltie1Thread = new XAnimationThread(Baltie1AnimationThread);
        baltie0Thread.Start(); 
        baltie1Thread.Start(); 

        // program žlutého baltíku
        baltie2.Go(7);
        baltie2.TurnLeft();
        baltie2.Go(2);
        // The text "go" sent here is what the two thread methods wait for.
        baltie2.SendText(null, "go");
        }

      ((XViewportInputPanel)Panel).WaitForKey();
   }

    private void Baltie0AnimationThread(IXThread thisThread)
    {
      baltie0.Go(5);
      baltie0.TurnLeft();
      baltie0.WaitForText(baltie2, "go");
    }

    private void Baltie1AnimationThread(IXThread thisThread)
    {
      baltie1.Go(6);
      baltie1.TurnLeft();
      baltie1.Go();
      baltie1.WaitForText(baltie2, "go");
    }
    

  }
}
