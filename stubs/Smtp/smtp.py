#!/usr/bin/python3
# SMTP server of this machine for the site's e-mail: Debian's aiosmtpd keeping each message as a file in a Maildir, with
# STARTTLS offered (optional) under a certificate the site's Mono store trusts, at the TLS versions Mono's client speaks;
# any login is accepted, as the SQL Server stand-in accepts any user.
# Usage: smtp.py PORT MAILDIR CERT KEY   (listens on 127.0.0.1)
import asyncio
import ssl
import sys
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
contexto.minimum_version = ssl.TLSVersion.TLSv1
contexto.set_ciphers('DEFAULT:@SECLEVEL=0')
contexto.load_cert_chain(sys.argv[3], sys.argv[4])
Controller(Mailbox(sys.argv[2]), hostname='127.0.0.1', port=int(sys.argv[1]), tls_context=contexto, require_starttls=False,
           authenticator=lambda *_: AuthResult(success=True)).start()
asyncio.get_event_loop().run_forever()
