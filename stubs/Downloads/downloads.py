#!/usr/bin/python3
# Stand-in for the WinBônus download site (CWB.URL_DOWNLOADS_WINBONUS = http://127.0.0.1:8089/downloads/): serves the
# files of one folder under /downloads/, as the installers, help, AnyDesk, jallevio.zip and support tables are fetched.
# Usage: downloads.py FOLDER PORT   (listens on 127.0.0.1)
import functools
import sys
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer


class Pedido(SimpleHTTPRequestHandler):
    def translate_path(self, path):
        if not path.startswith('/downloads/'):
            return ''
        return super().translate_path(path[len('/downloads'):])


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[2])), functools.partial(Pedido, directory=sys.argv[1])).serve_forever()
