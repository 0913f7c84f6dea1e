/*
 * Two helpers for application windows. DialogZoomManager keeps each registered window's startup
 * size and rescales it by the value of a slider named "scaleSliderGuideDialoger", which it finds
 * in ApplicationRoot.MainWindow. DialogInitializeManager.Add forwards a window's input, move,
 * resize, state and closing events to both CoreBotManager instances, SilentInstance first. Its
 * Closed handler detaches them again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CoreSharedResources.Dialogs
{
	public class CoreDialogFunctions
	{
		public class DialogZoomManager
		{
			/// <summary>
			/// Created lazily on the first read of Instance. There is no locking.
			/// </summary>
			static DialogZoomManager       instance = null;
			List<DialogZoomObject>          dialogs = new List<DialogZoomObject>();
			/// <summary>
			/// Cached once found. While it is still null, every UpdateZoom call tries the lookup
			/// again.
			/// </summary>
			Slider                               slider = null;

			/// <summary>
			/// Records Width and Height as they are at this moment, so the window's size must be
			/// set before this call. The zoom is applied straight away.
			/// </summary>
			public void Initialize(Window window)
			{
				DialogZoomObject dialog = new DialogZoomObject(window);
				dialogs.Add(dialog);
				UpdateZoom(dialog);
			}

			/// <summary>
			/// Removes only the first entry for the window. A window passed to Initialize twice has
			/// two entries and needs two calls here.
			/// </summary>
			public void Deinitialize(Window window)
			{
				for (int i = 0; i < dialogs.Count; i++)
				{
					if (dialogs[i].Window == window)
					{
						dialogs.RemoveAt(i);
						return;
					}
				}
			}

			public void UpdateZoom(Window window)
			{
				for (int i = 0; i < dialogs.Count; i++)
				{
					DialogZoomObject dialog = dialogs[i];
					if (dialog.Window == window)
					{
						UpdateZoom(dialog);
						return;
					}
				}
			}

			/// <summary>
			/// Always scales from the startup size, so repeated calls do not compound. For example,
			/// a 400x300 startup size with a slider value of 1.5 gives 600x450.
			/// </summary>
			public void UpdateZoom(DialogZoomObject dialog)
			{
				if (slider == null)
				{
					// Returns without caching anything, so a later call retries once the main
					// window is set.
					if (ApplicationRoot.MainWindow == null) return;

					slider = ApplicationRoot.MainWindow.FindName("scaleSliderGuideDialoger") as Slider;
				}
				if (slider == null) return;

				dialog.Window.Width = dialog.StartupWidth * slider.Value;
				dialog.Window.Height = dialog.StartupHeight * slider.Value;
				dialog.Window.UpdateLayout();
			}

			/// <summary>
			/// Reapplies the current slider value to every registered window.
			/// </summary>
			public void UpdateZoom()
			{
				for (int i = 0; i < dialogs.Count; i++)
				{
					DialogZoomObject dialog = dialogs[i];
					UpdateZoom(dialog);
				}
			}

			public static DialogZoomManager Instance
			{
				get
				{
					if (instance == null) instance = new DialogZoomManager();
					return instance;
				}
			}

			/// <summary>
			/// Keeps a window together with the size it had when it was registered.
			/// </summary>
			public class DialogZoomObject
			{
				public DialogZoomObject(Window window)
				{
					this.Window = window;
					this.StartupWidth = Window.Width;
					this.StartupHeight = Window.Height;
				}
				public Window	Window;
				public double	StartupWidth;
				public double	StartupHeight;
			}
		}

		public class DialogInitializeManager
		{
			/// <summary>
			/// A single public delegate. It is invoked at the end of Add, after every handler has
			/// been attached.
			/// </summary>
			public static AddCallBack callback;

			private static void TriggerAddCallBack(Window window)
			{
				if (callback != null)
					callback(window);
			}

			public delegate void AddCallBack(Window window);
			/// <summary>
			/// The bot managers receive the window before any handler is attached. Calling Add
			/// twice for the same window attaches each handler twice.
			/// </summary>
			public static void Add(Window window)
			{
				CoreBotManager.CoreBotManager.SilentInstance.HandleWindowEvent(window);
				CoreBotManager.CoreBotManager.Instance.HandleWindowEvent(window);
				window.PreviewMouseWheel += PreviewMouseScroll;
				window.PreviewMouseDown += PreviewMouseDown;
				window.PreviewMouseUp += PreviewMouseUp;
				window.PreviewKeyDown += PreviewKeyDown;
				window.PreviewKeyUp += PreviewKeyUp;
				window.LocationChanged += WindowPositionChanged;
				window.SizeChanged += WindowSizeChanged;
				window.StateChanged += WindowStateChanged;
				window.Closing += WindowClosing;
				window.Closed += Closed;
				TriggerAddCallBack(window);
			}

			/// <summary>
			/// Detaches every handler that Add attached, including itself, so no handler from this
			/// class stays on a closed window.
			/// </summary>
			public static void Closed(object sender, EventArgs e)
			{
				(sender as Window).PreviewMouseWheel -= PreviewMouseScroll;
				(sender as Window).PreviewMouseDown -= PreviewMouseDown;
				(sender as Window).PreviewMouseUp -= PreviewMouseUp;
				(sender as Window).PreviewKeyDown -= PreviewKeyDown;
				(sender as Window).PreviewKeyUp -= PreviewKeyUp;
				(sender as Window).LocationChanged -= WindowPositionChanged;
				(sender as Window).SizeChanged -= WindowSizeChanged;
				(sender as Window).StateChanged -= WindowStateChanged;
				(sender as Window).Closing -= WindowClosing;
				(sender as Window).Closed -= Closed;
			}

			/// <summary>
			/// The only handler that passes true as the second argument. Every other window event
			/// uses the one-argument form.
			/// </summary>
			public static void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
			{
				var win = (sender as Window);
				CoreBotManager.CoreBotManager.SilentInstance.HandleWindowEvent(win, true);
				CoreBotManager.CoreBotManager.Instance.HandleWindowEvent(win, true);
			}
			public static void WindowSizeChanged(object sender, SizeChangedEventArgs e)
			{
				var win = (sender as Window);
				CoreBotManager.CoreBotManager.SilentInstance.HandleWindowEvent(win);
				CoreBotManager.CoreBotManager.Instance.HandleWindowEvent(win);
			}

			public static void WindowStateChanged(object sender, EventArgs e)
			{
				var win = (sender as Window);
				CoreBotManager.CoreBotManager.SilentInstance.HandleWindowEvent(win);
				CoreBotManager.CoreBotManager.Instance.HandleWindowEvent(win);
			}

			public static void WindowPositionChanged(object sender, EventArgs e)
			{
				var win = (sender as Window);
				CoreBotManager.CoreBotManager.SilentInstance.HandleWindowEvent(win);
				CoreBotManager.CoreBotManager.Instance.HandleWindowEvent(win);
			}

			/// <summary>
			/// The input handlers forward the event arguments unchanged to SilentInstance and then
			/// to Instance. None of them sets e.Handled.
			/// </summary>
			public static void PreviewMouseScroll(object sender, MouseWheelEventArgs e)
			{
				CoreBotManager.CoreBotManager.SilentInstance.HandleMouseScrollEvent(e);
				CoreBotManager.CoreBotManager.Instance.HandleMouseScrollEvent(e);
			}
			public static void PreviewKeyDown(object sender, KeyEventArgs e)
			{
				CoreBotManager.CoreBotManager.SilentInstance.HandleKeyboardEvent(e);
				CoreBotManager.CoreBotManager.Instance.HandleKeyboardEvent(e);
			}
			public static void PreviewKeyUp(object sender, KeyEventArgs e)
			{
				CoreBotManager.CoreBotManager.SilentInstance.HandleKeyboardEvent(e);
				CoreBotManager.CoreBotManager.Instance.HandleKeyboardEvent(e);
			}
			public static void PreviewMouseDown(object sender, MouseButtonEventArgs e)
			{
				CoreBotManager.CoreBotManager.SilentInstance.HandleMouseEvent(e);
				CoreBotManager.CoreBotManager.Instance.HandleMouseEvent(e);
			}
			public static void PreviewMouseUp(object sender, MouseButtonEventArgs e)
			{
				CoreBotManager.CoreBotManager.SilentInstance.HandleMouseEvent(e);
				CoreBotManager.CoreBotManager.Instance.HandleMouseEvent(e);
			}
		}
	}
}
