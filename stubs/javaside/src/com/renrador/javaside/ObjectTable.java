// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Written from what the .NET runtime (007_comrenrador) expects of object ids.
package com.renrador.javaside;

import java.util.HashMap;
import java.util.IdentityHashMap;
import java.util.Map;

/**
 * The Java objects the .NET side holds, by id, with a reference count. An object handed out for
 * the first time counts one reference (the .NET proxy made for it); addReference adds one and
 * release takes one away, and at zero the object leaves the table. The same object always keeps
 * the same id while it is in the table.
 */
public final class ObjectTable {
    private static final class Entry {
        final long id;
        final Object obj;
        int refs = 1;
        /** Handed out once and not claimed since: getValue may drop it (the .NET side keeps no proxy). */
        boolean fresh = true;
        Entry(long id, Object obj) { this.id = id; this.obj = obj; }
    }

    private final Map<Long, Entry> byId = new HashMap<>();
    private final Map<Object, Entry> byObject = new IdentityHashMap<>();
    private long nextId = 1;

    /** Registers obj if it is new; isNew[0] tells which. Returns its id. */
    public synchronized long register(Object obj, boolean[] isNew) {
        Entry e = byObject.get(obj);
        if (e != null) {
            e.fresh = false;
            isNew[0] = false;
            return e.id;
        }
        e = new Entry(nextId++, obj);
        byId.put(e.id, e);
        byObject.put(obj, e);
        isNew[0] = true;
        return e.id;
    }

    public synchronized Object get(long id) {
        Entry e = byId.get(id);
        if (e == null) throw new IllegalArgumentException("no Java object with id " + id + " (released or never handed out)");
        return e.obj;
    }

    public synchronized void addReference(long id) {
        Entry e = byId.get(id);
        if (e == null) throw new IllegalArgumentException("no Java object with id " + id);
        e.refs++;
        e.fresh = false;
    }

    /** Marks an object as held by a .NET proxy (a constructed one), so getValue keeps it. */
    public synchronized void claim(long id) {
        Entry e = byId.get(id);
        if (e != null) e.fresh = false;
    }

    /** Takes one reference away; an unknown id is ignored (the .NET side releases from finalizers). */
    public synchronized void release(long id) {
        Entry e = byId.get(id);
        if (e != null && --e.refs <= 0) remove(e);
    }

    /** Drops an object that was only handed out to be copied by value. */
    public synchronized void releaseIfFresh(long id) {
        Entry e = byId.get(id);
        if (e != null && e.fresh) remove(e);
    }

    public synchronized int size() { return byId.size(); }

    private void remove(Entry e) {
        byId.remove(e.id);
        byObject.remove(e.obj);
    }
}
