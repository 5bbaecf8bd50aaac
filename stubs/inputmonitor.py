#!/usr/bin/env python3
# Stands in for the input monitor: listens on 127.0.0.1:12214 (or the port given) and prints
# each message it gets, one line per connection, until killed.
import socketserver
import sys


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        data = self.rfile.read()
        print(data.decode("utf-8", "replace").rstrip("\r\n"), flush=True)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 12214
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", port), Handler) as server:
        server.serve_forever()
