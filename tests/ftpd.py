# Test helper: a pyftpdlib server on 127.0.0.1 with user "user", password "pass".
# Usage: ftpd.py PORT ROOT CERTFILE KEYFILE [BYTES_PER_SECOND]   (plain FTP, AUTH TLS and AUTH SSL on
# one port; with BYTES_PER_SECOND, plain FTP only, its data channel throttled to that rate)
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import TLS_FTPHandler, ThrottledDTPHandler
from pyftpdlib.servers import FTPServer

authorizer = DummyAuthorizer()
authorizer.add_user("user", "pass", sys.argv[2], perm="elradfmwMT")
TLS_FTPHandler.authorizer = authorizer
TLS_FTPHandler.certfile = sys.argv[3]
TLS_FTPHandler.keyfile = sys.argv[4]
if len(sys.argv) > 5:
    ThrottledDTPHandler.read_limit = ThrottledDTPHandler.write_limit = int(sys.argv[5])
    TLS_FTPHandler.dtp_handler = ThrottledDTPHandler
FTPServer(("127.0.0.1", int(sys.argv[1])), TLS_FTPHandler).serve_forever()
