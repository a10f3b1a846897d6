#!/usr/bin/env python3
"""Stand-in for PicBatProcess's update site (http://updates.example/), which can't be had here.

Not the real site: it serves the files of FOLDER on 127.0.0.1:PORT by the path of the URL,
whatever the host, so that with http_proxy=http://127.0.0.1:PORT UpgradeMe's own URLs reach it.
Usage: python3 stubs/update_server.py FOLDER PORT
"""
import functools
import http.server
import sys
import urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        # Through a proxy the request names the whole URL: only its path counts.
        return super().translate_path(urllib.parse.urlsplit(path).path)


if __name__ == "__main__":
    handler = functools.partial(Handler, directory=sys.argv[1])
    http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), handler).serve_forever()
