#!/usr/bin/env python3
# Stand-in for the game's news headline web server (see README): not the real server. Answers every
# GET with the given headlines as ChangeLogTextInput reads them: separated by _ROW_, a line break
# inside a headline written as the two characters \n.
# Usage: news_server.py PORT HEADLINE...   (PORT 0 takes a free port; the port is printed first)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

BODY = '_ROW_'.join(h.replace('\n', '\\n') for h in sys.argv[2:]).encode('utf-8')

class Headlines(BaseHTTPRequestHandler):
    def do_GET(self):
        self.send_response(200)
        self.send_header('Content-Type', 'text/plain; charset=utf-8')
        self.send_header('Content-Length', str(len(BODY)))
        self.end_headers()
        self.wfile.write(BODY)

    def log_message(self, format, *args):
        print('GET ' + self.path, flush=True)

server = HTTPServer(('127.0.0.1', int(sys.argv[1])), Headlines)
print(server.server_port, flush=True)
server.serve_forever()
