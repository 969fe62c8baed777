#!/usr/bin/python3
# Stand-in for the TWW SMS web service (ReluzCap, SOAP 1.1) that CSms calls through TelveTro.Sms.TWW.ReluzCapWebService:
# EnviaSMS and EnviaSMSAge record each message as a line of the record file (tab-separated: time, NumUsu, SeuNum,
# Celular, Mensagem, Agendamento) and answer OK, or NOK without a password or credit; VerCredito answers the credits
# left (the starting credits less the messages recorded).
# Usage: tww.py PORT RECORD_FILE CREDITS   (listens on 127.0.0.1; the setting
# TelveTro_Sms_TWW_ReluzCap_x0020_Web_x0020_Service, http://127.0.0.1:8087/reluzcap/wsreluzcap.asmx, points the code here)
import datetime
import os
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = 'https://www.twwwireless.com.br/reluzcap/wsreluzcap'
SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'


def enviados():
    if not os.path.exists(sys.argv[2]):
        return 0
    with open(sys.argv[2], encoding='utf-8') as f:
        return sum(1 for _ in f)


def envia(p):
    if not p.get('Senha') or enviados() >= int(sys.argv[3]):
        return 'NOK'
    campos = [datetime.datetime.now().isoformat(), p.get('NumUsu', ''), p.get('SeuNum', ''), p.get('Celular', ''),
              p.get('Mensagem', ''), p.get('Agendamento', '')]
    with open(sys.argv[2], 'a', encoding='utf-8') as f:
        f.write('\t'.join(c.replace('\t', ' ').replace('\n', ' ') for c in campos) + '\n')
    return 'OK'


OPERACOES = {'EnviaSMS': envia, 'EnviaSMSAge': envia,
             'VerCredito': lambda p: str(int(sys.argv[3]) - enviados())}


class Pedido(BaseHTTPRequestHandler):
    def do_POST(self):
        corpo = ET.fromstring(self.rfile.read(int(self.headers.get('Content-Length', 0))))
        chamada = corpo.find('{%s}Body' % SOAP)[0]
        nome = chamada.tag.split('}')[-1]
        if nome not in OPERACOES:
            self.send_error(500, 'operação não suportada: ' + nome)
            return
        resultado = OPERACOES[nome]({e.tag.split('}')[-1]: e.text or '' for e in chamada})
        resposta = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body><%sResponse xmlns="%s">'
                    '<%sResult>%s</%sResult></%sResponse></soap:Body></soap:Envelope>'
                    % (SOAP, nome, NS, nome, escape(resultado), nome, nome)).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(resposta)))
        self.end_headers()
        self.wfile.write(resposta)

    def log_message(self, *args):
        pass


ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Pedido).serve_forever()
