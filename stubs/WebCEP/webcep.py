#!/usr/bin/python3
# Stand-in for the CEP web service (Brazilian postcodes) that CWebCEP asks for the address of a CEP (detalhescliente.aspx).
# GET <any path>?cep=NNNNNNNN answers, as XML, resultado 1 with uf, cidade, bairro, tipo_logradouro and logradouro,
# or resultado 0 when the CEP is not in the table. The table is a tab-separated file read at each request, one address
# a line: cep, uf, cidade, bairro, tipo_logradouro, logradouro.
# Usage: webcep.py PORT TABLE   (listens on 127.0.0.1; the setting UrlWebCEP of Web.config points the code here)
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs
from xml.sax.saxutils import escape

CAMPOS = ('uf', 'cidade', 'bairro', 'tipo_logradouro', 'logradouro')


def procura(cep):
    try:
        with open(sys.argv[2], encoding='utf-8') as tabela:
            for linha in tabela:
                partes = linha.rstrip('\r\n').split('\t')
                if partes[0].replace('-', '') == cep:
                    return dict(zip(CAMPOS, partes[1:]))
    except FileNotFoundError:
        pass
    return None


class Pedido(BaseHTTPRequestHandler):
    def do_GET(self):
        cep = parse_qs(urlparse(self.path).query).get('cep', [''])[0].replace('-', '').strip()
        endereco = procura(cep)
        corpo = '<?xml version="1.0" encoding="utf-8"?><webservicecep><resultado>%d</resultado>' % (1 if endereco else 0)
        for campo, valor in (endereco or {}).items():
            corpo += '<%s>%s</%s>' % (campo, escape(valor), campo)
        dados = (corpo + '</webservicecep>').encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(dados)))
        self.end_headers()
        self.wfile.write(dados)

    def log_message(self, formato, *args):
        pass


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Pedido).serve_forever()
