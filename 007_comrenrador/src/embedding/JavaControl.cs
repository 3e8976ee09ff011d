namespace com.renrador.embedding {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
	using com.renrador.solmeno;
	using com.renrador.obrabex;
    using System.Runtime.InteropServices;
	using System.Reflection;

	/// <summary>
	/// Summary description for JavaControl.
	/// </summary>
	public class JavaControl : System.Windows.Forms.UserControl {
        public delegate void myDelegate();
		

		private object jc;
        private BELTATRAJavaWrapper jnbw;
        private IntPtr childHwnd;
        private System.Windows.Forms.Panel JavaControlPanel;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components = null;

        [DllImport("user32", EntryPoint = "SetParent")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32", EntryPoint = "MoveWindow")]
        private static extern int MoveWindow(IntPtr hWnd, int X, int Y, 
            int nWidth, int nHeight, bool repaint);

        public JavaControl(object theComponent, int width, int height) {

			// Required for designer support.
			InitializeComponent();

			// Wheel events are sent to the embedded Java component, which has its own native
			// window.
			MouseWheel += new MouseEventHandler(JavaControl_MouseWheel);

			// This should cause the handle to be created
			this.resize(width, height);

			// The component check runs before any Java wrapper is created, so a rejected component
			// leaves jnbw null.
			if (!isAWTorSWTComponent(theComponent)) {
				throw new InvalidOperationException(Messages.getMessage("JAVACONTROL_1"));
			}

			// Needed to force the handle on the panel to be created,
			// as we won't be adding it to the form.  Calling the
			// get method forces creation.
			IntPtr h = this.Handle;

            jc = theComponent;
			
			jnbw = new BELTATRAJavaWrapper(jc);
			this.setChild();
        }

		/// <summary>
		/// Check to see if the component being embedded is an
		/// AWT component or an SWT component.  This method has to
		/// use runtime calls because JavaControl cannot take a dependency
		/// on the AWT or SWT DLLs.
		/// </summary>
		/// <param name="theComponent">The component being embedded.</param>
		/// <returns>True if the component being embedded is an AWT or SWT component,
		/// false otherwise.</returns>
		private bool isAWTorSWTComponent(Object theComponent) {

			Type awtType = ArgConverter.getType("java.awt.Component");
			Type swtType = ArgConverter.getType("org.eclipse.swt.widgets.Control");

			// Throws when neither the AWT nor the SWT proxy type can be resolved, rather than just
			// returning false.
			if (awtType == null && swtType == null) {
				throw new InvalidOperationException(Messages.getMessage("JAVACONTROL_2") + " " +
					Messages.getMessage("JAVACONTROL_3"));
			}
				
			if (awtType != null && awtType.IsInstanceOfType(theComponent)) {
				return true;
			}

			if (swtType != null && swtType.IsInstanceOfType(theComponent)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent() {
            this.JavaControlPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // JavaControlPanel
            // 
            this.JavaControlPanel.Location = new System.Drawing.Point(0, 0);
            this.JavaControlPanel.Name = "JavaControlPanel";
            this.JavaControlPanel.Size = new System.Drawing.Size(400, 100);
            this.JavaControlPanel.TabIndex = 0;
            this.Controls.Add(this.JavaControlPanel);
            this.Name = "JavaControl";
            this.Size = new System.Drawing.Size(400, 100);
            this.ResumeLayout(false);
        }
		#endregion

		private void JavaControl_MouseWheel(Object sender, MouseEventArgs e) {
			bool shift = (Control.ModifierKeys & Keys.Shift) == Keys.Shift; 
			bool alt = (Control.ModifierKeys & Keys.Alt) == Keys.Alt; 
			bool control = (Control.ModifierKeys & Keys.Control) == Keys.Control;

			try {
				// Each wheel notch is a delta of 120, negated into the Java direction: a delta of
				// -240 becomes 2.
				this.jnbw.mouseWheelEvent(e.X, e.Y, e.Clicks, (-1 * e.Delta) / 120, 
					(e.Button & MouseButtons.Left) == MouseButtons.Left,
					(e.Button & MouseButtons.Right) == MouseButtons.Right,
					(e.Button & MouseButtons.Middle) == MouseButtons.Middle, shift, alt, control);
			} catch (Exception ex) {
				// Only a missing mouseWheelEvent method on the Java side is ignored; any other
				// error is rethrown.
				if (!ex.GetType().FullName.Equals("java.lang.NoSuchMethodException")) {
					// Won't always have a mouseWheelEvent method
					throw;
				}
			}
		}

        public void resize(int width, int height) {
            this.SuspendLayout();
            this.JavaControlPanel.Size = new System.Drawing.Size(width, height);
            this.Size = new System.Drawing.Size(width, height);
            this.ResumeLayout(false);
        }

        private void setChild() {
			// Shown before its handle is fetched; a zero handle leaves the child window
			// unparented.
			jnbw.setVisible(true);

            childHwnd = new IntPtr(jnbw.fetchHwnd());
			
            if (childHwnd != IntPtr.Zero && JavaControlPanel.Handle != IntPtr.Zero) {
                SetParent(childHwnd, JavaControlPanel.Handle);
			}

            // As operations can only be carried out on the thread that
            // owns this Control, we need to call back into this thread
            // to change the size.
            this.Invoke(new myDelegate(this.setChildSize));
        }

        protected override void OnResize(EventArgs e) {
            // BELTATRAJavaWrapper may not be initialized if this component's
            // parent is sizing from the constructor before we can point
            // it at a Java object.
            if (jnbw != null) {
                // Invoke from the UI thread runs the size change immediately; it requires a
                // created handle.
                this.Invoke(new myDelegate(this.setChildSize));
            }

            base.OnResize(e);
        }

        private void setChildSize() {
            // Does nothing until a child window has been parented; it then fills the whole panel
            // from its top-left corner.
            if (jnbw != null && childHwnd != IntPtr.Zero) {
                MoveWindow(childHwnd, 0, 0, JavaControlPanel.Width, JavaControlPanel.Height, true);
            }
        }
	}
}
