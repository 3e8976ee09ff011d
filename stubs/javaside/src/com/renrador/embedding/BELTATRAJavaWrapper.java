// Part of the stand-in for the bridge's Java side: the real Java half is not in this project and
// can't be had. The .NET runtime constructs this class by name (embedding/BELTATRAJavaWrapper.cs,
// used by JavaControl.cs) around one java.awt.Component and calls the members below.
//
// Native window handles: JavaControl hands fetchHwnd()'s value to user32 SetParent/MoveWindow.
// Java has no public API for a window's HWND; on Windows this class reads it from the AWT peer
// by reflection (needs --add-opens java.desktop/java.awt=ALL-UNNAMED and
// java.desktop/sun.awt.windows=ALL-UNNAMED; not tried, as no Windows machine is at hand). Where
// there is no native window - a headless JVM (as on the machine this was written on), a window
// not yet shown, another OS, or the peer out of reach - it returns 0, which the .NET control
// takes as "no child window". No window handles can be had here.
package com.renrador.embedding;

import java.awt.Component;
import java.awt.Container;
import java.awt.EventQueue;
import java.awt.Frame;
import java.awt.GraphicsEnvironment;
import java.awt.Window;
import java.awt.event.InputEvent;
import java.awt.event.MouseEvent;
import java.awt.event.MouseWheelEvent;
import java.lang.reflect.Field;
import java.lang.reflect.Method;
import java.util.concurrent.Callable;
import java.util.concurrent.FutureTask;
import javax.swing.SwingUtilities;

/**
 * Holds a component in an undecorated top-level window (none on a headless JVM) and passes
 * visibility, focus, size and mouse-wheel events from the .NET control to it. All AWT work runs
 * on the event dispatch thread; its exceptions reach the caller.
 */
public class BELTATRAJavaWrapper {
    protected final Component component;
    /** The window holding the component; null on a headless JVM. */
    protected final Window window;

    public BELTATRAJavaWrapper(Object theComponent) {
        if (!(theComponent instanceof Component))
            throw new IllegalArgumentException("not a java.awt.Component: "
                + (theComponent == null ? "null" : theComponent.getClass().getName()));
        component = (Component) theComponent;
        window = onEdt(() -> {
            if (GraphicsEnvironment.isHeadless()) {          // no window: the component keeps its preferred size
                component.setSize(component.getPreferredSize());
                layoutTree(component);
                return null;
            }
            Window w = newWindow();
            w.add(component);
            w.pack();
            return w;
        });
    }

    /** The top-level window the component lives in (JavaControl re-parents it with SetParent). */
    protected Window newWindow() {
        Frame f = new Frame();
        f.setUndecorated(true);
        return f;
    }

    public void setVisible(boolean visible) {
        run(() -> {
            component.setVisible(visible);
            if (window != null) window.setVisible(visible);
        });
    }

    public void setFocusable(boolean focusable) {
        run(() -> {
            component.setFocusable(focusable);
            if (window != null) window.setFocusableWindowState(focusable);
        });
    }

    /**
     * A wheel event at (x, y) in the component's coordinates, sent to the deepest component
     * there or, as AWT does, to its nearest ancestor within the component that listens for wheel
     * events (e.g. a JScrollPane).
     * wheelRotation is in notches, positive towards the user.
     */
    public void mouseWheelEvent(int x, int y, int clickCount, int wheelRotation, boolean leftButton,
            boolean rightButton, boolean middleButton, boolean shiftKey, boolean altKey, boolean ctrlKey) {
        int mods = (leftButton ? InputEvent.BUTTON1_DOWN_MASK : 0) | (middleButton ? InputEvent.BUTTON2_DOWN_MASK : 0)
            | (rightButton ? InputEvent.BUTTON3_DOWN_MASK : 0) | (shiftKey ? InputEvent.SHIFT_DOWN_MASK : 0)
            | (altKey ? InputEvent.ALT_DOWN_MASK : 0) | (ctrlKey ? InputEvent.CTRL_DOWN_MASK : 0);
        run(() -> {
            Component deepest = component instanceof Container ? ((Container) component).findComponentAt(x, y) : null;
            if (deepest == null) deepest = component;
            Component target = deepest;                       // AWT itself hands it up only where there is a native peer
            while (target.getMouseWheelListeners().length == 0 && target != component && target.getParent() != null)
                target = target.getParent();
            if (target.getMouseWheelListeners().length == 0) target = deepest;
            java.awt.Point p = SwingUtilities.convertPoint(component, x, y, target);
            target.dispatchEvent(new MouseWheelEvent(target, MouseEvent.MOUSE_WHEEL, System.currentTimeMillis(),
                mods, p.x, p.y, clickCount, false, MouseWheelEvent.WHEEL_UNIT_SCROLL, 3, wheelRotation));
        });
    }

    /** The native handle of the window holding the component, or 0 (see the file's comment). */
    public long fetchHwnd() {
        return onEdt(() -> {
            if (window == null || !window.isDisplayable() || !System.getProperty("os.name", "").startsWith("Windows"))
                return 0L;
            try {
                Field f = Component.class.getDeclaredField("peer");
                f.setAccessible(true);
                Object peer = f.get(window);
                for (Class<?> k = peer == null ? null : peer.getClass(); k != null; k = k.getSuperclass()) {
                    for (Method m : k.getDeclaredMethods()) {
                        if (m.getName().equals("getHWnd") && m.getParameterCount() == 0) {
                            m.setAccessible(true);
                            return ((Number) m.invoke(peer)).longValue();
                        }
                    }
                }
            } catch (ReflectiveOperationException | RuntimeException e) {
                // the peer is out of reach: no handle
            }
            return 0L;
        });
    }

    public int getWidth() {
        return onEdt(component::getWidth);
    }

    public int getHeight() {
        return onEdt(component::getHeight);
    }

    /** Lays out a container and everything in it (validate() does nothing without a native peer). */
    static void layoutTree(Component c) {
        if (!(c instanceof Container)) return;
        ((Container) c).doLayout();
        for (Component child : ((Container) c).getComponents()) layoutTree(child);
    }

    static void run(Runnable r) {
        onEdt(() -> { r.run(); return null; });
    }

    /** Runs on the AWT event dispatch thread and waits; the task's exception is rethrown here. */
    static <T> T onEdt(Callable<T> c) {
        try {
            if (EventQueue.isDispatchThread()) return c.call();
            FutureTask<T> task = new FutureTask<>(c);
            EventQueue.invokeLater(task);
            return task.get();
        } catch (java.util.concurrent.ExecutionException e) {
            Throwable t = e.getCause();
            if (t instanceof RuntimeException) throw (RuntimeException) t;
            if (t instanceof Error) throw (Error) t;
            throw new IllegalStateException(t);
        } catch (InterruptedException e) {
            Thread.currentThread().interrupt();
            throw new IllegalStateException(e);
        } catch (RuntimeException e) {
            throw e;
        } catch (Exception e) {
            throw new IllegalStateException(e);
        }
    }
}
