#!/usr/bin/python3
# Stand-in for the new JalleVio's sign-in API (CWB.URL_ROOT_API_NOVO_JALLEVIO): POST {"username": ...} to /api/jwt/login
# answers a JWT (HS256, signed with this run's own key) naming that user, which Site.Master keeps in the "token" cookie.
# Usage: jwt.py PORT   (listens on 127.0.0.1)
import base64, hashlib, hmac, json, os, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

CHAVE = os.urandom(32)


def b64(dados):
    return base64.urlsafe_b64encode(dados).rstrip(b'=')


class Pedido(BaseHTTPRequestHandler):
    def do_POST(self):
        corpo = json.loads(self.rfile.read(int(self.headers.get('Content-Length', 0))) or b'{}')
        if self.path != '/api/jwt/login' or not corpo.get('username'):
            self.send_error(401)
            return
        parte = b64(b'{"alg":"HS256","typ":"JWT"}') + b'.' + b64(json.dumps({'username': corpo['username'], 'iat': int(time.time())}).encode())
        token = parte + b'.' + b64(hmac.new(CHAVE, parte, hashlib.sha256).digest())
        self.send_response(200)
        self.send_header('Content-Type', 'text/plain')
        self.send_header('Content-Length', str(len(token)))
        self.end_headers()
        self.wfile.write(token)


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Pedido).serve_forever()
