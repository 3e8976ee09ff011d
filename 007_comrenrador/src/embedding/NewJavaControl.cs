namespace com.renrador.embedding {
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using com.renrador.obrabex;

	/// <summary>
	/// Hosts a Java AWT or SWT component by taking over its native window. The window is kept in
	/// step with this control's panel through handlers on every enclosing form, panel and tab
	/// control.
	/// </summary>
	public class NewJavaControl : System.Windows.Forms.UserControl {
		//the java.awt/SWT.Control object to be contained in this
		//container control.  This object can be created lazily
		//in a constructor that does not take one of these
		//objects as a parameter
		private Object jc;	

		//the wrapper between the java object and it's asm.
		//
		//PERFORMANCE NOTE:  It might be faster (at runtime) to make jnbw
		//an inner class of JavaControl.  This may end up being
		//an interesting performance experiment...
		private NewBELTATRAJavaWrapper jnbw;
		
		//jnbw needs to know the handle of the container control
		//as well as the hwnd of the contained control
		private IntPtr childHwnd;

		//When a JavaControl is created, its parent/containing form
		//may change.  JavaControl will add event handlers to keep track
		//of the containing (top-level) form.
		
		//constant integers for use in dealing with Windows system messages
		const int GWL_EXSTYLE            = -20;
		/// <summary>
		/// Extended-style bits are held as ulong so they can be masked and or-ed directly with the
		/// 64-bit GetWindowLongPtr result.
		/// </summary>
		const ulong WS_EX_TOOLWINDOW	 = 0x00000080UL;
		const ulong WS_EX_APPWINDOW		 = 0x00040000UL;

		//just a simple way of keeping track of whether we've added the 
		//event handlers to the java control's MDI parent form(s).
		bool mdiParentsAdded = false;

		
		/// <summary>
		/// Return values of these Win32 calls are never checked, so a failed reposition or restyle
		/// passes silently.
		/// </summary>
		[DllImport("user32", EntryPoint="SetParent")]
		private static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
		[DllImport("user32", EntryPoint="MoveWindow")]
		private static extern int MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool repaint);
		[DllImport("user32", EntryPoint="SetWindowPos")]
		private static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
		[DllImport("user32", EntryPoint="BringWindowToTop")]
		private static extern int BringWindowToTop(IntPtr hWnd);
		[DllImport("user32", EntryPoint="SetForegroundWindow")]
		private static extern int SetForegroundWindow(IntPtr hWnd);
		/// <summary>
		/// The Ptr variants are used only when IntPtr.Size is 8; the plain variants serve the
		/// 32-bit process.
		/// </summary>
		[DllImport("user32", EntryPoint = "GetWindowLongPtr")]
		private static extern UInt64 GetWindowLongPtr(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		private static extern UInt64 SetWindowLongPtr(IntPtr hWnd, int nIndex, UInt64 dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		private static extern Int64 SetWindowLong(IntPtr hWnd, int nIndex, Int64 dwNewLong);
		[DllImport("user32", EntryPoint="GetWindowLong")]
		private static extern Int64 GetWindowLong(IntPtr hWnd, int nIndex);
		
		/// <summary>
		/// Placeholder whose screen rectangle decides where the Java window is drawn. It always
		/// starts at (0,0) and has this control's size.
		/// </summary>
		private System.Windows.Forms.Panel JavaControlPanel;
		private System.ComponentModel.IContainer components;

		//used to keep track of tabs containing the JavaControl
		private ArrayList surroundingTabs = new ArrayList();

		//used to keep track of the containers whose events are handled here
		private ArrayList hookedContainers = new ArrayList();

		//
		//constructor
		//
		public NewJavaControl(Object theComponent, int width, int height) {
			// Must run before resize, because resize writes to JavaControlPanel, which is created
			// here.
			InitializeComponent();
			
			MouseWheel += new MouseEventHandler(JavaControl_MouseWheel); 
			ParentChanged += new EventHandler(JavaControl_ParentChanged);

			// Sizing happens before validation, so an invalid component still leaves the control
			// sized before the exception is thrown.
			resize(width, height);

			//first make sure that the java component is something valid
			if (!isAWTorSWTComponent(theComponent)) {
				// The component has to derive from java.awt.Component or
				// org.eclipse.swt.widgets.Control; anything else, null included, ends up here.
				throw new InvalidOperationException(Messages.getMessage("JAVACONTROL_1"));
			}

			//this is the call to initialize the handle of the
			//Panel control that we're going to insert the 
			//contained JavaControl into.
			IntPtr junk = Handle;
			
			//set jc;
			jc = theComponent;

			//the BELTATRA wrapper needs to know what component to wrap as well
			//as what hwnd to use.
			jnbw = new NewBELTATRAJavaWrapper(jc);

			//now to make it all happen...
			setChild();
		}

		/// <summary>
		/// Walks from this control up to the top of the tree, hooking each form, panel and tab
		/// control so that moves, resizes, scrolls and tab switches reach the Java window. The
		/// containers and tabs of the last walk are dropped first, so each handler is added once
		/// and a former ancestor keeps no reference to this control.
		/// </summary>
		private void JavaControl_ParentChanged(object sender, EventArgs e) {
			unhookContainers();
			surroundingTabs.Clear();
			Control container = this;

			//walk up the tree
			while(container != null) {
				//if the container is a form, register
				//several events to keep the java window
				//parented appropriately
				if (container is System.Windows.Forms.Form) {
					System.Windows.Forms.Form tempContainer = (System.Windows.Forms.Form)container;
					tempContainer.Move += new EventHandler(owningForm_Move);
					tempContainer.Resize += new EventHandler(owningForm_Resize);
					tempContainer.Activated += new EventHandler(owningForm_Activated);
					tempContainer.Deactivate += new EventHandler(owningForm_Deactivate);
					tempContainer.Scroll += new ScrollEventHandler(owningForm_Scroll);
					tempContainer.FormClosing += new FormClosingEventHandler(owningForm_FormClosing);
				}
				else if (container is System.Windows.Forms.Panel) {
					System.Windows.Forms.Panel tempPanel = (System.Windows.Forms.Panel)container;
					tempPanel.Move += new EventHandler(owningForm_Move);
					tempPanel.Resize += new EventHandler(owningForm_Resize);
					tempPanel.Scroll += new ScrollEventHandler(owningForm_Scroll);
				}
				else if (container is System.Windows.Forms.TabControl) {
					System.Windows.Forms.TabControl tempTabControl = (System.Windows.Forms.TabControl)container;
					// Records the tab page holding this control, which is what the visibility
					// check compares against later, whichever tab is selected now.
					TabPage ownTab = tempTabControl.TabPages.Cast<TabPage>().FirstOrDefault(page => page.Contains(this));
					if (ownTab != null && !surroundingTabs.Contains(ownTab)) {
						surroundingTabs.Add(ownTab);
					}
					tempTabControl.Move += new EventHandler(owningForm_Move);
					tempTabControl.Resize += new EventHandler(owningForm_Resize);
					tempTabControl.SelectedIndexChanged += new EventHandler(SurroundingTabControl_SelectedIndexChanged);
				}
				// Hooks every ancestor's ParentChanged so that re-parenting higher up the tree
				// runs this walk again.
				container.ParentChanged += new EventHandler(JavaControl_ParentChanged);
				hookedContainers.Add(container);
				
				//when we hit the top of the tree, the parent will be null
				//and the loop will terminate.  
				container = container.Parent;
			}
		}

		/// <summary>
		/// Removes the handlers that JavaControl_ParentChanged and addMDIParents added.
		/// </summary>
		private void unhookContainers() {
			foreach (Control container in hookedContainers) {
				if (container is System.Windows.Forms.Form) {
					System.Windows.Forms.Form tempContainer = (System.Windows.Forms.Form)container;
					tempContainer.Move -= new EventHandler(owningForm_Move);
					tempContainer.Resize -= new EventHandler(owningForm_Resize);
					tempContainer.Activated -= new EventHandler(owningForm_Activated);
					tempContainer.Deactivate -= new EventHandler(owningForm_Deactivate);
					tempContainer.Scroll -= new ScrollEventHandler(owningForm_Scroll);
					tempContainer.FormClosing -= new FormClosingEventHandler(owningForm_FormClosing);
				}
				else if (container is System.Windows.Forms.Panel) {
					System.Windows.Forms.Panel tempPanel = (System.Windows.Forms.Panel)container;
					tempPanel.Move -= new EventHandler(owningForm_Move);
					tempPanel.Resize -= new EventHandler(owningForm_Resize);
					tempPanel.Scroll -= new ScrollEventHandler(owningForm_Scroll);
				}
				else if (container is System.Windows.Forms.TabControl) {
					System.Windows.Forms.TabControl tempTabControl = (System.Windows.Forms.TabControl)container;
					tempTabControl.Move -= new EventHandler(owningForm_Move);
					tempTabControl.Resize -= new EventHandler(owningForm_Resize);
					tempTabControl.SelectedIndexChanged -= new EventHandler(SurroundingTabControl_SelectedIndexChanged);
				}
				container.ParentChanged -= new EventHandler(JavaControl_ParentChanged);
			}
			hookedContainers.Clear();
			//the MDI parents are hooked again on the next activation
			mdiParentsAdded = false;
		}

		/// <summary>
		/// The Java window is not a child of the tab page, so it does not hide along with it.
		/// Visibility therefore follows whether the newly selected tab is one recorded as ours. A
		/// null selection leaves visibility unchanged.
		/// </summary>
		private void SurroundingTabControl_SelectedIndexChanged(object sender, EventArgs e) {
			System.Windows.Forms.TabControl parent = (System.Windows.Forms.TabControl)sender;
			if (parent.SelectedTab != null) {
				if (surroundingTabs.Contains(parent.SelectedTab)) {
					this.jnbw.setVisible(true);
				}
				else {
					this.jnbw.setVisible(false);
				}
			}
		}

		//
		//The following functions are functions that trigger event
		//handling (for several events for the top-level form.)  Depending
		//on the type of event, the function will reposition and/or resize
		//the contained java/SWT control appropriately.
		//
		private void owningForm_FormClosing(object sender, FormClosingEventArgs e) {
			//sync close the java control...
			jnbw.closeJavaControl();
		}

		/// <summary>
		/// Moves the Java window to the screen position of this control's origin, at the panel's
		/// size.
		/// </summary>
		private void owningForm_Move(object sender, EventArgs e) {
			if (jnbw != null && childHwnd != IntPtr.Zero) {
				Point panelLocation = PointToScreen(Point.Empty);
				MoveWindow(childHwnd, panelLocation.X, panelLocation.Y, JavaControlPanel.Width, JavaControlPanel.Height, true);

				//how we handle scrolling inside of MDI parents...
				Form f = sender as Form;
				// For an MDI child, the clip is redone against the parent's MdiClient area, so the
				// Java window stays inside the MDI workspace. First throws if the parent has no
				// MdiClient.
				if (f != null && f.IsMdiChild) {
					MdiClient client = (MdiClient)f.MdiParent.Controls.OfType<MdiClient>().First();
					owningForm_Scroll(client, null);
				}
			}
		}

		//more experimental scrolling code
		//return some status code?
		private bool clip(Point containerUpperLeft, Point placeholderUpperLeft, int containerWidth, int containerHeight, out int newLeft, out int newTop, out int newWidth, out int newHeight) {
			// Clips the placeholder rectangle to the container's client area, all in screen
			// coordinates. Returns true only when some edge sticks out. Example: container at
			// x=100 with width 300 and placeholder at x=50 with width 400 gives newLeft=100 and
			// newWidth=350-50=300. The overflow tests use this control's size, while the starting
			// size comes from the panel.
			bool doClipping = false;

			newLeft = placeholderUpperLeft.X;
			newTop = placeholderUpperLeft.Y;
			newWidth = JavaControlPanel.Width;
			newHeight = JavaControlPanel.Height;

			if ((placeholderUpperLeft.X + this.Width) > (containerUpperLeft.X + containerWidth)) {
				newWidth = containerUpperLeft.X + containerWidth - placeholderUpperLeft.X;
				doClipping = true;
			}
			if (placeholderUpperLeft.X < containerUpperLeft.X) {
				newLeft = containerUpperLeft.X;				
				// Trims the left overhang from the width that may already be clipped on the right,
				// so both edges can apply at once.
				newWidth = newWidth - (containerUpperLeft.X - placeholderUpperLeft.X);
				doClipping = true;
			}
			if ((placeholderUpperLeft.Y + this.Height) > (containerUpperLeft.Y + containerHeight)) {
				newHeight = containerUpperLeft.Y + containerHeight - placeholderUpperLeft.Y;
				doClipping = true;
			}
			if (placeholderUpperLeft.Y < containerUpperLeft.Y) {
				newTop = containerUpperLeft.Y;
				newHeight = newHeight - (containerUpperLeft.Y - placeholderUpperLeft.Y);
				doClipping = true;
			}

			return doClipping;
		}
		/// <summary>
		/// The event args are ignored, so callers may pass null, as the Move and Activated handlers
		/// do. The sender has to be a Control.
		/// </summary>
		private void owningForm_Scroll(object sender, ScrollEventArgs e) {
			if (jnbw != null && childHwnd != IntPtr.Zero) {
				// The result is discarded. The panel's own PointToScreen below is what gets used.
				PointToScreen(Point.Empty);

				Control theControl = (Control)sender;
				Rectangle clientRect = theControl.ClientRectangle;
				Point clientUpperLeft = theControl.RectangleToScreen(clientRect).Location;
				Point panelUpperLeft = JavaControlPanel.PointToScreen(Point.Empty);

				int newLeft, newTop, newWidth, newHeight;
				if (clip(clientUpperLeft, panelUpperLeft, clientRect.Width, clientRect.Height, out newLeft, out newTop, out newWidth, out newHeight)) {
					jnbw.resizeContainer(newLeft, newTop, newWidth, newHeight);
				}
				else {
					// When nothing sticks out, the full unclipped rectangle is resent, which
					// undoes any earlier clipping.
					jnbw.resizeContainer(panelUpperLeft.X, panelUpperLeft.Y, JavaControlPanel.Width, JavaControlPanel.Height);
				}
			}
		}

		private void owningForm_Resize(object sender, EventArgs e) {
			Control containerControl = (Control)sender;
			if (jnbw != null && childHwnd != IntPtr.Zero) {
				Rectangle clientRect = containerControl.ClientRectangle;
				Point clientUpperLeft =  containerControl.RectangleToScreen(clientRect).Location;
				Point panelUpperLeft = JavaControlPanel.PointToScreen(Point.Empty);

				int newLeft, newTop, newWidth, newHeight;
				if (clip(clientUpperLeft, panelUpperLeft, clientRect.Width, clientRect.Height, out newLeft, out newTop, out newWidth, out newHeight)) {
					jnbw.resizeContainer(newLeft, newTop, newWidth, newHeight);
				}
				else {
					jnbw.resizeContainer(panelUpperLeft.X, panelUpperLeft.Y, JavaControlPanel.Width, JavaControlPanel.Height);
				}
			}
			
		}

		/// <summary>
		/// MDI parents are not in the Parent chain that JavaControl_ParentChanged walks, so they
		/// are hooked here by following MdiParent.
		/// </summary>
		private void addMDIParents(Form thisForm) {
			Form parentForm = thisForm.MdiParent;
			//walk up the MDI container chain
			while (parentForm != null) {
				//watch to make sure they're always all in the same position,
				//same size, etc., for scrolling
				parentForm.Move += new EventHandler(owningForm_Move);
				parentForm.Resize += new EventHandler(owningForm_Resize);
				parentForm.Activated += new EventHandler(owningForm_Activated);
				parentForm.Deactivate += new EventHandler(owningForm_Deactivate);

				parentForm.Scroll += new ScrollEventHandler(owningForm_Scroll);
				parentForm.FormClosing += new FormClosingEventHandler(owningForm_FormClosing);
				hookedContainers.Add(parentForm);
				
				parentForm = parentForm.MdiParent;
			}
		}
		
		//some handlers for the above event handlers...
		private void owningForm_Activated(object sender, EventArgs e) {
			// On activation the Java window moves to the top, so it can take the scroll wheel.
			if (jnbw != null && childHwnd != IntPtr.Zero) {
				//this is redundant if we include the move/scroll handlers
				Point panelLocation = PointToScreen(Point.Empty);
				MoveWindow(childHwnd, panelLocation.X, panelLocation.Y, JavaControlPanel.Width, JavaControlPanel.Height, true);

				//now make sure we're at the front so
				//that it's more easily scrollable
				jnbw.bringToFront(true);

				// The cast assumes only forms raise Activated here, which holds because it is
				// hooked only on forms.
				Form containerForm = (Form)sender;
				//need to do this so that all MDI parents know that this is active
				if (!mdiParentsAdded) {
					addMDIParents(containerForm);
					mdiParentsAdded = true;
				}

				//all this wouldn't be necessary if we just called
				//owningForm_Scroll, but when top-level java frames
				//were on top of anchored .NET controls, we would
				//not pick up activated events for the java frame
				Rectangle clientRect = containerForm.ClientRectangle;
				Point clientUpperLeft =  containerForm.RectangleToScreen(clientRect).Location;
				Point panelUpperLeft = JavaControlPanel.PointToScreen(Point.Empty);

				int newLeft, newTop, newWidth, newHeight;
				// Unlike the Scroll and Resize handlers, there is no unclipped fallback here, so
				// an earlier clip stays in force when nothing sticks out.
				if (clip(clientUpperLeft, panelUpperLeft, clientRect.Width, clientRect.Height, out newLeft, out newTop, out newWidth, out newHeight)) {
					jnbw.resizeContainer(newLeft, newTop, newWidth, newHeight);
				}

				Form f = sender as Form;
				if (f != null && f.IsMdiChild) {
					MdiClient client = (MdiClient)f.MdiParent.Controls.OfType<MdiClient>().First();
					owningForm_Scroll(client, null);
				}
			}
		}

		/// <summary>
		/// Mirrors Activated but sends the Java window backward, so .NET controls on top of it can
		/// take clicks.
		/// </summary>
		private void owningForm_Deactivate(object sender, EventArgs e) {
			if (jnbw != null && childHwnd != IntPtr.Zero) {
				//this is redundant if we include the move/scroll handlers
				Point panelLocation = PointToScreen(Point.Empty);
				MoveWindow(childHwnd, panelLocation.X, panelLocation.Y, JavaControlPanel.Width, JavaControlPanel.Height, true);

				//now make sure we're at the back so that any other .NET
				//stuff on top is more easily clickable
				jnbw.bringToFront(false);

				//see notes in owningForm_Activated
				Form containerForm = (Form)sender;
				Rectangle clientRect = containerForm.ClientRectangle;
				Point clientUpperLeft =  containerForm.RectangleToScreen(clientRect).Location;
				Point panelUpperLeft = JavaControlPanel.PointToScreen(Point.Empty);

				int newLeft, newTop, newWidth, newHeight;
				if (clip(clientUpperLeft, panelUpperLeft, clientRect.Width, clientRect.Height, out newLeft, out newTop, out newWidth, out newHeight)) {
					jnbw.resizeContainer(newLeft, newTop, newWidth, newHeight);
				}

				Form f = sender as Form;
				if (f != null && f.IsMdiChild) {
					MdiClient client = (MdiClient)f.MdiParent.Controls.OfType<MdiClient>().First();
					owningForm_Scroll(client, null);
				}
			}
		}

		//show the contained java component again when the panel becomes visible,
		//and hide it when the panel is hidden
		private void JavaControlPanel_VisibleChanged(object sender, EventArgs e) {
			//hidden to visible transition
			if (Visible && jnbw != null && childHwnd != IntPtr.Zero) {
				// The VisibleChanged sender is JavaControlPanel, which is not a Form. So the cast
				// below yields null, and the clip step is skipped on this path.
				jnbw.setVisible(true);

				//visible code
				Point panelLocation = PointToScreen(Point.Empty);
				MoveWindow(childHwnd, panelLocation.X, panelLocation.Y, JavaControlPanel.Width, JavaControlPanel.Height, true);

				jnbw.bringToFront(true);

				//see notes in owningForm_Activated
				Form containerForm = sender as Form;
				if (containerForm != null) {
					Rectangle clientRect = containerForm.ClientRectangle;
					Point clientUpperLeft =  containerForm.RectangleToScreen(clientRect).Location;
					Point panelUpperLeft = JavaControlPanel.PointToScreen(Point.Empty);

					int newLeft, newTop, newWidth, newHeight;
					if (clip(clientUpperLeft, panelUpperLeft, clientRect.Width, clientRect.Height, out newLeft, out newTop, out newWidth, out newHeight)) {
						jnbw.resizeContainer(newLeft, newTop, newWidth, newHeight);
					}
				}
			}
			//visible to hidden transition: the separate Java window does not hide by itself
			else if (!Visible && jnbw != null && childHwnd != IntPtr.Zero) {
				jnbw.setVisible(false);
			}
		}
		
		//A method to check whether or not the java component is
		//a valid java.awt component, or a valid org.eclipse.swt Control.
		private bool isAWTorSWTComponent(Object theComponent) {
			// A lookup yields null when that Java type is not loaded. If neither is loaded, no
			// check is possible and the call throws instead of returning false.
			Type javaAWTComponent = ArgConverter.getType("java.awt.Component");
			Type javaSWTControl = ArgConverter.getType("org.eclipse.swt.widgets.Control");

			if ((javaAWTComponent == null) && (javaSWTControl == null)) {
				throw new InvalidOperationException(Messages.getMessage("JAVACONTROL_2") + " " +
					Messages.getMessage("JAVACONTROL_3"));
			}
			else if ((javaAWTComponent != null) && (javaAWTComponent.IsInstanceOfType(theComponent))) {
				return true;
			}
			else if ((javaSWTControl != null) && (javaSWTControl.IsInstanceOfType(theComponent))) {
				return true;
			}
			else {
				return false;
			}
		}

		protected override void Dispose(bool disposing ) {
			if (disposing) {
				unhookContainers();
			}
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
			JavaControlPanel = new Panel();
			this.SuspendLayout();

			// 
			// javaControl
			// 
			JavaControlPanel.Location = new System.Drawing.Point(0,0);
			JavaControlPanel.Name = "JavaControlPanel";
			JavaControlPanel.Size = new System.Drawing.Size(400, 100);
			JavaControlPanel.TabIndex = 0;
			JavaControlPanel.VisibleChanged += new EventHandler(JavaControlPanel_VisibleChanged);

			this.Controls.Add(this.JavaControlPanel);
			this.Name = "JavaControl";
			this.Size = new System.Drawing.Size(400, 100);
			this.ResumeLayout(false);

		}
				
		//
		// an event handler for mouse wheel events
		//
		
		private void JavaControl_MouseWheel (object o, MouseEventArgs e) {
			//because these aren't char type...
			bool shiftKeyDown = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
			// Modifier state is read when the event is handled, since MouseEventArgs carries no
			// key flags.
			bool altKeyDown = ((Control.ModifierKeys & Keys.Alt) == Keys.Alt);
			bool ctrlKeyDown = ((Control.ModifierKeys & Keys.Control) == Keys.Control);

			// The delta is turned into wheel notches with Java's sign: one forward detent of +120
			// becomes -1. A delta under 120 truncates to 0.
			try {
				//parameters to correspond with MouseWheelListener code in java.awt.events
				jnbw.mouseWheelEvent(e.X, e.Y, e.Clicks, (-e.Delta/120), 
					((e.Button & MouseButtons.Left) == MouseButtons.Left),
					((e.Button & MouseButtons.Right) == MouseButtons.Right),
					((e.Button & MouseButtons.Middle) == MouseButtons.Middle),
					shiftKeyDown, altKeyDown, ctrlKeyDown);
			}
			catch (Exception ex) {
				//swallow exceptions for now -- this is not a sufficiently robust way of 
				//returning that SWT doesn't implement mouseWheel listeners!
				if (ex.GetType().FullName.Equals("java.lang.NoSuchMethodException")) {
					// Only Java's NoSuchMethodException is swallowed. It means the wrapped
					// component does not take wheel events, which is the case for SWT components.
					return;
				}
				else {
					throw;
				}
			}

		}

		//
		//This is a basic setter method that makes the container control,
		//and the contained Java container work well together.  method setChild()
		//is delegated to the UI message dispatch thread to avoid some thread-handling
		//errors.
		//
		public void resize(int width, int height) {
			// Keeps the panel and the control the same size, which the clip math in clip relies
			// on.
			SuspendLayout();
			JavaControlPanel.Size = new System.Drawing.Size(width, height);
			Size = new System.Drawing.Size(width, height);
			ResumeLayout(false);
		}

		//delegate for use in the method invoke call in setChild()
		public delegate void myDelegate();
		
		//set the child hwnd and make the java control work with the .NET container
		private void setChild () {	
			//java starts out visible, which we don't want;
			//seems to be harmless (???)
			jnbw.setVisible(true);
			// The show-then-hide pair leaves the Java component hidden until the panel's
			// VisibleChanged shows it.
			jnbw.setVisible(false);

			//the call to fetchHwnd is time-critical (there's drawing
			//slowness if we wait too long), so it's important that
			//the call to fetchHwnd be placed as close to SetParent
			//as possible...
			childHwnd = (IntPtr)jnbw.fetchHwnd();

			//inform the operating system that the java control should be a Tool Window (Win32)
			//that way it never clickjacks while resizing the parent .NET container window
			if (IntPtr.Size == 8) {
				// Clears APPWINDOW and sets TOOLWINDOW, so the Java window stays off the taskbar.
				// Both bits have to change, because APPWINDOW would otherwise force a taskbar
				// entry.
				SetWindowLongPtr(childHwnd, GWL_EXSTYLE, (GetWindowLongPtr(childHwnd, GWL_EXSTYLE) & ~WS_EX_APPWINDOW) | WS_EX_TOOLWINDOW);
			}
			else {
				SetWindowLong(childHwnd, GWL_EXSTYLE, (GetWindowLong(childHwnd, GWL_EXSTYLE) & ~(long)WS_EX_APPWINDOW) | (long)WS_EX_TOOLWINDOW);
			}

			// Invoke needs the handle that the constructor forced into being. It throws if called
			// before that handle exists.
			Invoke(new myDelegate(setChildSize));
		}

		/// <summary>
		/// jnbw is null during the constructor's own resize call, so no Invoke runs before the
		/// handle and wrapper exist.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			if (jnbw != null) {
				Invoke(new myDelegate(setChildSize));
			}
			base.OnResize(e);
		}

		/// <summary>
		/// Puts the Java window over the panel at the panel's size. Like the move handlers, it
		/// uses screen coordinates, since the Java window is not a child of the panel.
		/// </summary>
		private void setChildSize() {
			if (jnbw != null && childHwnd != IntPtr.Zero) {
				Point panelLocation = PointToScreen(Point.Empty);
				MoveWindow(childHwnd, panelLocation.X, panelLocation.Y, JavaControlPanel.Width, JavaControlPanel.Height, true);
			}				
		}

	}
}
