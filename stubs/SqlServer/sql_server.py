#!/usr/bin/env python3
"""Stand-in for a SQL Server: speaks just enough TDS (7.x, no encryption) for the SqlClient that Mono
ships, and runs every SQL batch on the MariaDB that start-standins.sh starts.

- PRELOGIN is answered with "encryption not supported", so nothing is encrypted.
- LOGIN7 opens a MariaDB connection with the login's user, password and database and answers
  LOGINACK and DONE; a refused login goes back as an ERROR token.
- An SQL batch has its [name] identifiers handed to MariaDB as `name`; rows come back as NVARCHAR
  columns (COLMETADATA, ROW, DONE), and a MariaDB error as an ERROR token.
- Any other request (RPC, transactions) is answered with an ERROR token; ATTENTION with DONE.

Usage: python3 sql_server.py [--port 14330] [--mysql-host 127.0.0.1] [--mysql-port 3306]
Needs Debian's python3-pymysql.
"""
import argparse
import re
import socketserver
import struct

import pymysql

ARGS = None
PACKET = 4096
IDENT = re.compile(r"\[((?:[^\]]|\]\])*)\]")
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode("utf-16-le")
    return struct.pack("<H", len(data) // 2) + data


def done(status=0, count=0):
    return b"\xFD" + struct.pack("<HHQ", status, 0xC1, count)


def error(number, message):
    body = struct.pack("<iBB", number, 1, 16) + us_varchar(message) + b_varchar("norvitra") + b_varchar("") + struct.pack("<i", 1)
    return b"\xAA" + struct.pack("<H", len(body)) + body


def envchange(kind, new, old=b"\x00"):
    body = bytes([kind]) + new + old
    return b"\xE3" + struct.pack("<H", len(body)) + body


def to_mysql(sql):
    return IDENT.sub(lambda m: "`" + m.group(1).replace("]]", "]").replace("`", "``") + "`", sql)


def nvarchar(value):
    if value is None:
        return b"\xFF\xFF"
    if isinstance(value, (bytes, bytearray)):
        value = value.decode("utf-8", "replace")
    data = str(value).encode("utf-16-le")[:8000]
    return struct.pack("<H", len(data)) + data


def result_set(cursor):
    out = b"\x81" + struct.pack("<H", len(cursor.description))
    for column in cursor.description:
        out += struct.pack("<IH", 0, 0x0001) + b"\xE7" + struct.pack("<H", 8000) + COLLATION + b_varchar(column[0])
    rows = cursor.fetchall()
    for row in rows:
        out += b"\xD1" + b"".join(nvarchar(v) for v in row)
    return out, len(rows)


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        kind, data = None, b""
        while True:
            header = self.read(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            data += self.read(length - 8) or b""
            if status & 0x01:
                return kind, data

    def read(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, data, kind=0x04):
        step = PACKET - 8
        chunks = [data[i:i + step] for i in range(0, len(data), step)] or [b""]
        for i, chunk in enumerate(chunks):
            status = 0x01 if i == len(chunks) - 1 else 0x00
            self.request.sendall(struct.pack(">BBHHBB", kind, status, len(chunk) + 8, 0, (i + 1) % 256, 0) + chunk)

    def handle(self):
        self.db = None
        try:
            while True:
                kind, data = self.read_message()
                if kind is None:
                    return
                if kind == 0x12:
                    self.prelogin()
                elif kind == 0x10:
                    self.login(data)
                elif kind == 0x01:
                    self.batch(data)
                elif kind == 0x06:
                    self.send(done(0x0020))
                else:
                    self.send(error(50000, "request type 0x%02X is not supported by this stand-in" % kind) + done(0x0002))
        finally:
            if self.db is not None:
                self.db.close()

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
        offset, head, body = 5 * len(options) + 1, b"", b""
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(body), len(value))
            body += value
        self.send(head + b"\xFF" + body, 0x04)

    def login(self, data):
        def field(pos, password=False):
            offset, length = struct.unpack("<HH", data[pos:pos + 4])
            raw = bytearray(data[offset:offset + length * 2])
            if password:
                raw = bytearray((((b ^ 0xA5) << 4) & 0xF0) | ((b ^ 0xA5) >> 4) for b in raw)
            return raw.decode("utf-16-le")
        user, password, database = field(40), field(44, True), field(68)
        try:
            self.db = pymysql.connect(host=ARGS.mysql_host, port=ARGS.mysql_port, user=user, password=password,
                                      database=database or None, charset="utf8mb4", autocommit=True)
        except pymysql.MySQLError as ex:
            self.send(error(18456, "Login failed for user '%s'. %s" % (user, ex.args[-1])) + done(0x0002))
            return
        ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 0x07, 0xD0])
        out = envchange(1, b_varchar(database), b_varchar(""))
        out += envchange(7, bytes([5]) + COLLATION)
        out += envchange(4, b_varchar(str(PACKET)), b_varchar(str(PACKET)))
        out += b"\xAD" + struct.pack("<H", len(ack)) + ack + done()
        self.send(out)

    def batch(self, data):
        headers = struct.unpack("<I", data[:4])[0] if len(data) >= 4 else 0
        sql = data[headers:].decode("utf-16-le", "replace")
        try:
            with self.db.cursor() as cursor:
                cursor.execute(to_mysql(sql))
                if cursor.description:
                    out, count = result_set(cursor)
                    out += done(0x0010, count)
                else:
                    out = done(0x0010, max(cursor.rowcount, 0))
        except pymysql.MySQLError as ex:
            out = error(50000, str(ex.args[-1])) + done(0x0002)
        self.send(out)


class Server(socketserver.ThreadingMixIn, socketserver.TCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    global ARGS
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=14330)
    parser.add_argument("--mysql-host", default="127.0.0.1")
    parser.add_argument("--mysql-port", type=int, default=3306)
    ARGS = parser.parse_args()
    with Server(("127.0.0.1", ARGS.port), Handler) as server:
        server.serve_forever()


if __name__ == "__main__":
    main()
