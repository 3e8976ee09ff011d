// Part of the stand-in for the bridge's Java side: the real Java half is not in this project and
// can't be had. The .NET runtime constructs this class by name (embedding/NewBELTATRAJavaWrapper.cs,
// used by NewJavaControl.cs) around one java.awt.Component.
//
// NewJavaControl does not re-parent the Java window: it keeps it a top-level tool window and lays
// it over its panel in screen coordinates (resizeContainer), raises or lowers it as its forms are
// activated (bringToFront) and closes it with them (closeJavaControl). fetchHwnd is as in
// BELTATRAJavaWrapper: 0 where there is no native window, which is the case here (headless).
package com.renrador.embedding;

import java.awt.Container;
import java.awt.Frame;
import java.awt.Window;

/** BELTATRAJavaWrapper whose window is a top-level utility window placed by screen coordinates. */
public class NewBELTATRAJavaWrapper extends BELTATRAJavaWrapper {

    public NewBELTATRAJavaWrapper(Object theComponent) {
        super(theComponent);
    }

    @Override
    protected Window newWindow() {
        Frame f = new Frame();
        f.setUndecorated(true);
        f.setType(Window.Type.UTILITY);                       // kept off the taskbar, like WS_EX_TOOLWINDOW
        return f;
    }

    /** Closes the window (and hides the component) and waits until it is done. */
    public void closeJavaControl() {
        run(() -> {
            if (window != null) window.dispose();
            component.setVisible(false);
        });
    }

    /**
     * true: on top of other windows and raised; false: no longer on top and sent to the back. A
     * component without a window is moved to the front or back of its parent instead.
     */
    public void bringToFront(boolean alwaysOnTop) {
        run(() -> {
            if (window != null) {
                window.setAlwaysOnTop(alwaysOnTop);
                if (alwaysOnTop) window.toFront(); else window.toBack();
            } else {
                Container parent = component.getParent();
                if (parent != null) parent.setComponentZOrder(component, alwaysOnTop ? 0 : parent.getComponentCount() - 1);
            }
        });
    }

    /** Screen position and size of the window; without a window the component takes the size. */
    public void resizeContainer(int left, int top, int width, int height) {
        run(() -> {
            if (window != null) {
                window.setBounds(left, top, width, height);
                window.validate();
            } else {
                component.setSize(width, height);
                layoutTree(component);
            }
        });
    }
}
