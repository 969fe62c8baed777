#!/usr/bin/python3
# Stand-in for the FIPE vehicle price table service that CTabelaFipe asks for a vehicle's make, model and price
# (CWB.URL_FIPE_CONSULTA_TABELA_REFERENCIA and URL_FIPE_CONSULTA_VALORES_POR_CODIGO, http://127.0.0.1:8088/api/veiculos/...).
# POST ConsultarTabelaDeReferencia answers the reference months of the table, newest first; POST
# ConsultarValorComTodosParametros (JSON body: codigoTabelaReferencia, anoModelo, modeloCodigoExterno) answers the
# vehicle of that FIPE code and model year, or an error when the table lacks it. The table is a tab-separated file read
# at each request, one vehicle a line: reference code, reference month, FIPE code, model year, make, model, price, fuel.
# Usage: fipe.py PORT TABLE   (listens on 127.0.0.1)
import json
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def tabela():
    try:
        with open(sys.argv[2], encoding='utf-8') as f:
            return [l.rstrip('\n').split('\t') for l in f if l.strip()]
    except FileNotFoundError:
        return []


class Pedido(BaseHTTPRequestHandler):
    def do_POST(self):
        corpo = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        linhas = tabela()
        if self.path.endswith('/ConsultarTabelaDeReferencia'):
            meses = sorted({(int(l[0]), l[1]) for l in linhas}, reverse=True)
            resposta = [{'codigo': c, 'mes': m} for c, m in meses]
        elif self.path.endswith('/ConsultarValorComTodosParametros'):
            p = json.loads(corpo or b'{}')
            achado = [l for l in linhas if int(l[0]) == p.get('codigoTabelaReferencia') and l[2] == p.get('modeloCodigoExterno')
                      and int(l[3]) == p.get('anoModelo')]
            if achado:
                l = achado[0]
                resposta = {'valor': l[6], 'marca': l[4], 'modelo': l[5], 'anoModelo': int(l[3]), 'combustivel': l[7],
                            'codigoFipe': l[2], 'mesReferencia': l[1], 'tipoVeiculo': p.get('codigoTipoVeiculo', 1),
                            'siglaCombustivel': l[7][:1], 'dataConsulta': time.strftime('%d/%m/%Y %H:%M')}
            else:
                resposta = {'codigo': '0', 'erro': 'nadaencontrado'}
        else:
            self.send_error(404)
            return
        dados = json.dumps(resposta).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(dados)))
        self.end_headers()
        self.wfile.write(dados)


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Pedido).serve_forever()
