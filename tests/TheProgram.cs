using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("MEXE02.Tests.ByName", "MEXE02.Tests")]

namespace MEXE02.Tests
{
	// The started program: StartUp.Main runs on a thread of its own, as from the command line,
	// with the shipped configuration; tests act on its UI thread. One program serves the whole run.
	public static class TheProgram
	{
		static readonly object gate = new object();
		static IApplication app;
		static Thread ui;
		static Control invoker;

		public static IApplication App
		{
			get {
				lock (gate) {
					if (app == null)
						app = Start();
					return app;
				}
			}
		}

		public static Form Frame { get { return App.FrameWindow; } }

		static IApplication Start()
		{
			// The program's saved settings (ApplicationData, under Mono XDG_CONFIG_HOME) start empty in a folder of this
			// run, so runs beside each other do not share them.
			string settings = System.IO.Path.Combine(Environment.CurrentDirectory, "test-settings");
			if (System.IO.Directory.Exists(settings))
				System.IO.Directory.Delete(settings, true);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", settings);
			Assembly exe = Assembly.Load("MEXE02");
			FieldInfo field = exe.GetType("MEXE02.StartUp").GetField("app", BindingFlags.NonPublic | BindingFlags.Static);
			Exception failure = null;
			ui = new Thread(() => {
				// Tests invoke through a control of this thread: Mono runs Invoke on the calling thread when the
				// control's handle was made there, and the frame's handle may be remade; this one's never is.
				Control c = new Control();
				c.Handle.ToString();
				invoker = c;
				try { exe.EntryPoint.Invoke(null, new object[] { new string[0] }); }
				catch (Exception e) { failure = e; }
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			for (int i = 0; i < 600 && failure == null; i++) {
				IApplication started = field.GetValue(null) as IApplication;
				if (started != null) {
					Form frame = started.FrameWindow;
					if (frame.IsHandleCreated && frame.Visible)
						return started;
				}
				Thread.Sleep(100);
			}
			throw new InvalidOperationException("The main window did not open", failure);
		}

		// Waits for StartUp.Main to return once the frame is closed.
		public static bool WaitForExit(int milliseconds)
		{
			return ui.Join(milliseconds);
		}

		public static T OnUi<T>(Func<T> f)
		{
			return (T)invoker.Invoke(f);
		}

		public static void OnUi(Action a)
		{
			invoker.Invoke(a);
		}

		// Runs f on the UI thread; every modal form that opens meanwhile is handed to answer, which closes it.
		// Returns f's result and the titles of the forms answered.
		public static T Answering<T>(Action<Form> answer, Func<T> f, List<string> answered = null)
		{
			return OnUi(() => {
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				Exception failed = null;
				timer.Interval = 300;
				timer.Tick += (s, e) => {
					// The newest modal form is the one waiting for an answer.
					Form open = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
					if (open == null)
						return;
					if (answered != null)
						answered.Add(open.Text);
					// An answer that fails closes its form, so the next tests don't meet it.
					try { answer(open); }
					catch (Exception ex) { failed = failed ?? ex; open.Close(); }
				};
				timer.Start();
				try {
					T result = f();
					if (failed != null)
						throw new InvalidOperationException("answering a dialog failed", failed);
					return result;
				}
				finally { timer.Stop(); timer.Dispose(); }
			});
		}

		// Runs stubs/start-driver.sh with args (start the emulated driver in a folder, or --stop it); returns its output.
		public static string Driver(string args)
		{
			string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
			var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", "start-driver.sh") + "\" " + args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi)) {
				string text = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return text;
			}
		}

		// A click on a control, as the mouse gives it.
		public static void ClickOn(Control control)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		// The text of a message box (Mono's MessageBoxForm keeps it in a private field).
		public static string MessageText(Form box)
		{
			FieldInfo f = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return f == null ? box.Text : (string)f.GetValue(box);
		}

		// Clicks the button of a form whose text is one of texts (the first found), or closes the form.
		public static void Click(Form form, params string[] texts)
		{
			foreach (string text in texts) {
				Button button = AllControls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);
				if (button != null) {
					button.PerformClick();
					return;
				}
			}
			form.Close();
		}

		public static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control c in parent.Controls) {
				yield return c;
				foreach (Control inner in AllControls(c))
					yield return inner;
			}
		}
	}

	// Test collections run by name, so the collection that ends the program ("Program ~ exit") runs after "Program".
	public class ByName : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
		{
			return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
		}
	}
}
