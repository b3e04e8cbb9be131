# Test helper: a pyftpdlib server with user "user", password "pass".
# Usage: ftpd.py ADDRESS PORT ROOT CERTFILE KEYFILE [BYTES_PER_SECOND]   (plain FTP, AUTH TLS and
# AUTH SSL on one port; with BYTES_PER_SECOND, plain FTP only, AUTH refused, a greeting of several
# lines and its data channel throttled to that rate)
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler, TLS_FTPHandler, ThrottledDTPHandler
from pyftpdlib.servers import FTPServer

handler = TLS_FTPHandler
handler.certfile = sys.argv[4]
handler.keyfile = sys.argv[5]
if len(sys.argv) > 6:
    handler = FTPHandler
    handler.banner = ("KFTP test server, with a greeting that takes more than one line of text.\r\n"
                      "The lines between its first and last start with anything,\r\nok")
    ThrottledDTPHandler.read_limit = ThrottledDTPHandler.write_limit = int(sys.argv[6])
    handler.dtp_handler = ThrottledDTPHandler
authorizer = DummyAuthorizer()
authorizer.add_user("user", "pass", sys.argv[3], perm="elradfmwMT")
handler.authorizer = authorizer
FTPServer((sys.argv[1], int(sys.argv[2])), handler).serve_forever()
