#!/usr/bin/python3
# Stand-in for the insurers' web services that CSeguradora.baixarPropostasAutomaticamente calls at fixed https
# addresses; start.sh points their names at 127.0.0.1 and has the site trust the certificate given here.
# SulAmérica (https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/): POST oauth/access-token gives a token for a
# broker code and password (headers codigonac and senha); GET documentos?data_documento=yyyy-MM-dd&pagina=N lists the
# proposals of that day, 10 a page, and GET documentos/<number> answers one proposal document, both for a token given
# here (header access_token). The documents are the files FOLDER/sulamerica/<yyyy-MM-dd>/<number>.json.
# Usage: seguradoras.py FOLDER CERTIFICATE KEY   (listens on 127.0.0.1:443)
import glob
import json
import os
import ssl
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

RAIZ = '/auto/cotacao/api/v1/'
POR_PAGINA = 10
tokens = set()


class Pedido(BaseHTTPRequestHandler):
    def responder(self, status, resposta):
        dados = resposta.encode('utf-8') if isinstance(resposta, str) else json.dumps(resposta).encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(dados)))
        self.end_headers()
        self.wfile.write(dados)

    def do_POST(self):
        self.rfile.read(int(self.headers.get('Content-Length') or 0))
        if self.path != RAIZ + 'oauth/access-token':
            return self.send_error(404)
        if not self.headers.get('codigonac') or not self.headers.get('senha'):
            return self.responder(401, {'Errors': ['Erro na autenticação: código e senha obrigatórios'], 'StatusCode': 401})
        token = uuid.uuid4().hex
        tokens.add(token)
        self.responder(200, {'access_token': token, 'token_type': 'access_token', 'expires_in': 3600})

    def do_GET(self):
        url = urlparse(self.path)
        if not url.path.startswith(RAIZ + 'documentos'):
            return self.send_error(404)
        if self.headers.get('access_token') not in tokens:
            return self.responder(401, {'Errors': ['Erro na autenticação: token inválido'], 'StatusCode': 401})
        q = parse_qs(url.query)
        pasta = os.path.join(sys.argv[1], 'sulamerica', os.path.basename(q.get('data_documento', [''])[0]))
        numero = url.path[len(RAIZ + 'documentos'):].strip('/')
        if numero:
            arquivo = os.path.join(pasta, os.path.basename(numero) + '.json')
            if not os.path.isfile(arquivo):
                return self.responder(404, {'Errors': ['Documento não encontrado'], 'StatusCode': 404})
            with open(arquivo, encoding='utf-8') as f:
                return self.responder(200, f.read())
        numeros = sorted(int(os.path.basename(a)[:-5]) for a in glob.glob(os.path.join(pasta, '*.json')))
        pagina = int(q.get('pagina', ['1'])[0])
        itens = numeros[(pagina - 1) * POR_PAGINA:pagina * POR_PAGINA]
        self.responder(200, {'ItemCalculo': [{'NumCalculoAuto': n, 'NumPropostaAuto': n} for n in itens],
                             'QtdItensSelecionados': len(itens), 'TemPaginaSequinte': len(numeros) > pagina * POR_PAGINA,
                             'StatusCode': 200})


servidor = ThreadingHTTPServer(('127.0.0.1', 443), Pedido)
contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
contexto.load_cert_chain(sys.argv[2], sys.argv[3])
servidor.socket = contexto.wrap_socket(servidor.socket, server_side=True)
servidor.serve_forever()
