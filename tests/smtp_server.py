"""SMTP server on loopback for the EventLogger tests (Debian's python3-aiosmtpd).

Accepts every login and keeps each message as a file in the given folder, headed by the login
and the recipients it came with: smtp_server.py PORT FOLDER
"""
import os
import sys
import threading
import time

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

port, folder = int(sys.argv[1]), sys.argv[2]
os.makedirs(folder, exist_ok=True)


class Keeper:
    async def handle_DATA(self, server, session, envelope):
        login = ''
        if session.authenticated:
            login = session.auth_data.login.decode() + ':' + session.auth_data.password.decode()
        head = 'X-Login: %s\r\nX-Rcpt: %s\r\n' % (login, ','.join(envelope.rcpt_tos))
        name = os.path.join(folder, '%d.eml' % time.time_ns())
        with open(name + '.part', 'wb') as f:
            f.write(head.encode() + envelope.content)
        os.rename(name + '.part', name)
        return '250 OK'


def accept(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=True, auth_data=auth_data)


Controller(Keeper(), hostname='127.0.0.1', port=port, authenticator=accept, auth_require_tls=False).start()
threading.Event().wait()
