// Stand-in for the SGP Baltie runtime library, which cannot be had.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SGP.XControl;
using SGP.XSpace;

namespace SGP.Baltie
{
  public class BaltieForm : Form
  {
    public readonly XViewportInputPanel Panel = new XViewportInputPanel { Dock = DockStyle.Fill };
    public BaltieSpace BaltieSpace => Panel;
    public Baltie Baltie { get; private set; }

    public BaltieForm()
    {
      ClientSize = new Size(384, 384);
      Controls.Add(Panel);
      Shown += (sender, e) =>
      {
        Panel.Focus();
        new XAnimationThread(Animation).Start();
      };
    }

    protected void PrepareBaltieSprite() => BaltieSpace.Add(Baltie = new Baltie(Color.Blue));

    protected virtual void Animation(IXThread thisThread) {}
  }

  // The space, shown as a grid of 12 x 12 cells of 32 pixels: x from -8 to 3, y from -3 to 8 upwards.
  public class BaltieSpace : Panel
  {
    public readonly List<Baltie> Balties = new List<Baltie>();
    private bool closed;

    public BaltieSpace() { HandleDestroyed += (sender, e) => Sync(() => closed = true); }

    public void Add(Baltie baltie)
    {
      baltie.Space = this;
      lock (Balties) Balties.Add(baltie);
    }

    // Waits until ready holds and wakes the others; throws XThreadAbortException once the field is gone.
    internal void Sync(Func<bool> ready)
    {
      lock (Balties)
      {
        while (closed ? throw new XThreadAbortException() : !ready())
          Monitor.Wait(Balties);
        Monitor.PulseAll(Balties);
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      for (int i = 0; i <= 384; i += 32)
      {
        e.Graphics.DrawLine(Pens.Gray, i, 0, i, 384);
        e.Graphics.DrawLine(Pens.Gray, 0, i, 384, i);
      }
      lock (Balties)
        foreach (Baltie baltie in Balties.FindAll(baltie => baltie.Shown))
          // Its mouth opens in the direction faced.
          e.Graphics.FillPie(new SolidBrush(baltie.Color), (8 + baltie.X) * 32 + 4, (8 - baltie.Y) * 32 + 4, 24, 24, 90 * baltie.Direction - 60, 300);
    }
  }

  public class Baltie
  {
    internal readonly Color Color;
    internal BaltieSpace Space;
    internal bool Shown;
    private readonly List<Tuple<Baltie, string>> texts = new List<Tuple<Baltie, string>>();

    public Baltie(Color color) { Color = color; }

    public int X { get; private set; }
    public int Y { get; private set; }
    // Quarter turns clockwise: 0 up, 1 right, 2 down, 3 left.
    public int Direction { get; set; }

    public void SetPosition(int x, int y, int z) { X = x; Y = y; }
    public void TurnLeft() => Act(() => Direction = (Direction + 3) % 4);
    public void TurnRight() => Act(() => Direction = (Direction + 1) % 4);
    public void Show() => Act(() => Shown = true);
    public void Go() => Go(1);

    public void Go(int steps)
    {
      for (int i = 0; i < steps; i++)
        Act(() => { X += (2 - Direction) % 2; Y += (1 - Direction) % 2; });
    }

    public void SendText(Baltie to, string text)
    {
      foreach (Baltie baltie in Space.Balties)
        if (to == null ? baltie != this : baltie == to)
          Space.Sync(() => { baltie.texts.Add(Tuple.Create(this, text)); return true; });
    }

    public void WaitForText(Baltie from, string text) => Space.Sync(() => texts.Remove(Tuple.Create(from, text)));

    private void Act(Action change)
    {
      Space.Sync(() => { change(); Space.BeginInvoke((MethodInvoker)Space.Invalidate); return true; });
      Thread.Sleep(150);
    }
  }
}

namespace SGP.XControl
{
  public class XViewportInputPanel : Baltie.BaltieSpace
  {
    private bool keyUp;

    public XViewportInputPanel()
    {
      SetStyle(ControlStyles.Selectable, true);
      KeyUp += (sender, e) => Sync(() => keyUp = true);
    }

    public void WaitForKey()
    {
      lock (Balties) keyUp = false;
      Sync(() => keyUp);
    }
  }
}

namespace SGP.XSpace
{
  public interface IXThread {}

  public class XThreadAbortException : Exception {}

  public class XAnimationThread : IXThread
  {
    private readonly Thread thread;

    public XAnimationThread(Action<IXThread> method)
    {
      thread = new Thread(() => { try { method(this); } catch (XThreadAbortException) {} }) { IsBackground = true };
    }

    public void Start()
    {
      XSpace.Threads.Enqueue(thread);
      thread.Start();
    }
  }

  public static class XSpace
  {
    internal static readonly ConcurrentQueue<Thread> Threads = new ConcurrentQueue<Thread>();

    public static void JoinAnimationThreads()
    {
      foreach (Thread thread in Threads)
        if (thread != Thread.CurrentThread)
          thread.Join();
    }
  }
}

namespace SGP.XUtility
{
  public class XRtlExceptionDialog
  {
    public void ShowDialog(Exception exception) => MessageBox.Show(exception.ToString(), "Error");
  }
}
