#!/usr/bin/env python3
# Stand-in for the Japanese stock sites the program reads (kabutan.jp, Yahoo finance,
# qweb8.qhit.net, jsf.co.jp, jpx.co.jp, tdnet, fisco and the others), which these machines
# can't reach. It serves files from a folder, one file per URL, on 127.0.0.1.
# Tool.httpGet sends http(s)://HOST/PATH?QUERY to http://127.0.0.1:PORT/HOST/PATH?QUERY when
# the environment variable CHECKSTOCK_SITE is http://127.0.0.1:PORT.
# The file for a URL is FOLDER/HOST/PATH, with index.html added when PATH ends in "/" and
# "?QUERY" (as sent, percent-escapes kept) added to the file name when there is a query:
#   https://kabutan.jp/stock/?code=7203  ->  FOLDER/kabutan.jp/stock/index.html?code=7203
# Anything else is answered with 404.
# Usage: python3 stubs/sitestub.py FOLDER [PORT]   (PORT 0 picks a free one; the port is printed)
# Started with a pipe on its standard input (as the tests start it), it stops when that closes.
import http.server, os, stat, sys, threading

root = os.path.abspath(sys.argv[1])

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path, sep, query = self.path.partition("?")
        name = path.lstrip("/")
        if name.endswith("/") or "/" not in name:
            name = name.rstrip("/") + "/index.html"
        if sep:
            name += "?" + query
        file = os.path.abspath(os.path.join(root, name))
        if not file.startswith(root + os.sep) or not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass

server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8800), Handler)
print(server.server_address[1], flush=True)
if stat.S_ISFIFO(os.fstat(0).st_mode):
    threading.Thread(target=lambda: (sys.stdin.read(), os._exit(0)), daemon=True).start()
server.serve_forever()
