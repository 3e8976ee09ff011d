// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. This is the listener the .NET runtime's jtcp transport connects to.
package com.renrador.javaside;

import java.io.BufferedInputStream;
import java.io.IOException;
import java.io.InputStream;
import java.io.OutputStream;
import java.net.InetAddress;
import java.net.ServerSocket;
import java.net.Socket;

/**
 * {@code java -cp <classes>:<jars> com.renrador.javaside.Server <port> [<.NET side port>]}: listens
 * on localhost (127.0.0.1, and ::1 where there is one) and serves each connection on its own
 * thread, one request at a time, until the peer closes it. Port 0 picks a free port; the line
 * printed at start names the port. The .NET side's port is where the calls of methods that .NET
 * subclasses of proxies override go (Client.callOverride).
 */
public final class Server {
    private Server() {}

    public static void main(String[] args) throws IOException {
        if (args.length < 1 || args.length > 2) {
            System.err.println("usage: java com.renrador.javaside.Server <port> [<.NET side port>]");
            System.exit(2);
        }
        if (args.length == 2) Client.dotNetPort = Integer.parseInt(args[1]);
        ServerSocket v4 = new ServerSocket(Integer.parseInt(args[0]), 50, InetAddress.getByName("127.0.0.1"));
        int port = v4.getLocalPort();
        try {
            ServerSocket v6 = new ServerSocket(port, 50, InetAddress.getByName("::1"));
            start(() -> acceptLoop(v6), "javaside-accept-v6");
        } catch (IOException e) {
            // no IPv6 loopback here: 127.0.0.1 alone
        }
        System.out.println("Java side stand-in listening on localhost:" + port);
        System.out.flush();
        acceptLoop(v4);
    }

    static void acceptLoop(ServerSocket listener) {
        while (true) {
            try {
                Socket s = listener.accept();
                start(() -> serve(s), "javaside-connection");
            } catch (IOException e) {
                return;
            }
        }
    }

    static void start(Runnable r, String name) {
        Thread t = new Thread(r, name);
        t.setDaemon(true);
        t.start();
    }

    /** Reads requests and writes replies until the peer closes the connection. */
    static void serve(Socket s) {
        try (Socket socket = s) {
            socket.setTcpNoDelay(true);
            InputStream in = new BufferedInputStream(socket.getInputStream());
            OutputStream out = socket.getOutputStream();
            Wire.Frame request;
            while ((request = Wire.readFrame(in)) != null) {
                byte[] reply = Dispatcher.handle(request);
                Wire.writeFrame(out, reply, reply.length >= Wire.COMPRESS_AT && request.mayCompressReply());
            }
        } catch (IOException e) {
            // the peer dropped the connection or sent something that is not this protocol
        }
    }
}
