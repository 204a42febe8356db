using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DbConvent;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives frmMain and its dialogs as a user would, through their own controls.</summary>
static class Ui
{
	const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	public static object Get(object o, string name)
	{
		return o.GetType().GetField(name, Fields).GetValue(o);
	}

	/// <summary>The items of a list or combo box, joined by commas.</summary>
	public static string Items(System.Collections.IList items)
	{
		return string.Join(",", items.Cast<object>());
	}

	/// <summary>A new frmMain, on which a control touched from another thread than this one throws.</summary>
	public static frmMain Open()
	{
		Control.CheckForIllegalCrossThreadCalls = true;
		frmMain f = new frmMain();
		f.Show();
		return f;
	}

	public static void Click(frmMain f, string name)
	{
		object c = Get(f, name);
		if (c is MenuItem) ((MenuItem)c).PerformClick();
		else ((Button)c).PerformClick();
	}

	/// <summary>Runs act; each modal form it opens on this thread goes, in turn, to the next answer.</summary>
	public static void Answer(Action act, params Action<Form>[] answers)
	{
		var done = new List<Form>();
		var before = Application.OpenForms.Cast<Form>().ToList();
		var timer = new System.Windows.Forms.Timer { Interval = 50 };
		timer.Tick += delegate
		{
			Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && !done.Contains(x) && !before.Contains(x));
			if (d == null || done.Count == answers.Length) return;
			done.Add(d);
			answers[done.Count - 1](d);
		};
		timer.Start();
		try { act(); }
		finally { timer.Dispose(); }
		if (done.Count != answers.Length) throw new Exception(done.Count + " of " + answers.Length + " dialogs opened");
	}

	/// <summary>Types texts into the dialog's text boxes in tab order and presses 确定.</summary>
	public static Action<Form> Type(params string[] texts)
	{
		return d =>
		{
			TextBox[] boxes = d.Controls.OfType<TextBox>().OrderBy(t => t.TabIndex).ToArray();
			for (int i = 0; i < texts.Length; i++) boxes[i].Text = texts[i];
			d.Controls.OfType<Button>().First(b => b.Text == "确定").PerformClick();
		};
	}

	public static void Cancel(Form d)
	{
		d.Controls.OfType<Button>().First(b => b.Text == "取消").PerformClick();
	}

	/// <summary>Closes a message box and hands its text to seen.</summary>
	public static Action<Form> Box(Action<string> seen)
	{
		return d => { seen((string)Get(d, "msgbox_text")); d.Close(); };
	}

	public static void SetConns(frmMain f, string from, string to)
	{
		Answer(() => Click(f, "menuItem2"), Type(from));
		Answer(() => Click(f, "menuItem3"), Type(to));
	}

	/// <summary>Waits, pumping this thread's messages, for the message box that ends f's copy,
	/// closes it, waits for the copy thread to end and returns the box's text.</summary>
	public static string AwaitBox(frmMain f)
	{
		string text = null;
		Answer(() => Wait(() => text != null), Box(m => text = m));
		((Thread)Get(f, "tp")).Join();
		return text;
	}

	/// <summary>Pumps this thread's messages until condition holds, for at most 30 seconds.</summary>
	public static void Wait(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(30);
		while (!condition())
		{
			if (DateTime.Now > end) throw new TimeoutException();
			Application.DoEvents();
			Thread.Sleep(5);
		}
	}
}
