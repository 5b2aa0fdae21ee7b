#!/usr/bin/env python3
"""Stand-in for the vendor's cloud services (sign-in, member status, upload token, Qiniu-style file
storage, cloud/shared templates, cloud data, tool website list, latest version, PDF conversion,
visitor registration, daily activity, log collection).

Plain HTTP on 127.0.0.1. Everything it answers comes from its data folder, and everything it
receives is stored there:
  accounts.json        [{"userid","phone","email","password","username","nickname","head_pic"}]
  apps.json            {"appid": "appkey"} used to check request signatures
  members.json         {"userid": {"status": "1", "expire_time": 1999999999}}  (written by tests only;
                       a user not in it is "not a member")
  tool_websites.json   [{"translate_name","address"}]
  latest_version.json  {"version","url","content"}
  files/<key>          stored uploads; keys hm/<userid>/<func>/<yyyy-MM-dd>/<name>
  shared/<name>        shared templates
  visitors.json, synced.json, daily_activity.jsonl, analysis_log.jsonl, logs/, requests.log
Missing data files are copied from seed/ next to this script on start.

Usage: python3 cloud_server.py [--port 18080] [--data DIR]
"""
import argparse
import base64
import email.parser
import email.policy
import hashlib
import json
import os
import secrets
import shutil
import subprocess
import sys
import threading
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DATA = None
LOCK = threading.Lock()
TOKENS = {}  # upload token -> expiry (epoch seconds)
IMAGES = (".png", ".jpg", ".jpeg", ".bmp")


def path_of(name):
    return os.path.join(DATA, name)


def load(name, default):
    try:
        with open(path_of(name), encoding="utf-8") as f:
            return json.load(f)
    except (OSError, ValueError):
        return default


def save(name, value):
    with open(path_of(name), "w", encoding="utf-8") as f:
        json.dump(value, f, ensure_ascii=False, indent=1)


def qiniu_etag(data):
    """Qiniu's content hash: 4 MB blocks, 0x16 + sha1 for one block, 0x96 + sha1 of the sha1s else."""
    block = 4 * 1024 * 1024
    sums = [hashlib.sha1(data[i:i + block]).digest() for i in range(0, max(len(data), 1), block)]
    if len(sums) == 1:
        raw = b"\x16" + sums[0]
    else:
        raw = b"\x96" + hashlib.sha1(b"".join(sums)).digest()
    return base64.urlsafe_b64encode(raw).decode()


def signature_ok(form):
    """signature = sha1(md5(appid + time_stamp + appkey)), both lowercase hex (UploadToQiniuCloud)."""
    appid = form.get("appid") or form.get("appId") or ""
    stamp = form.get("time_stamp") or form.get("timestamp") or ""
    key = load("apps.json", {}).get(appid)
    if key is None:
        return False
    md5 = hashlib.md5((appid + stamp + key).encode("utf-8")).hexdigest()
    return form.get("signature", "") == hashlib.sha1(md5.encode("utf-8")).hexdigest()


def safe_join(root, rel):
    full = os.path.realpath(os.path.join(root, rel))
    if not full.startswith(os.path.realpath(root) + os.sep):
        raise ValueError("bad path")
    return full


def list_files(prefix):
    """Stored files under files/<prefix>, newest first."""
    root = safe_join(path_of("files"), prefix) if prefix else path_of("files")
    items = []
    for dirpath, _, names in os.walk(root):
        for n in names:
            full = os.path.join(dirpath, n)
            key = os.path.relpath(full, path_of("files")).replace(os.sep, "/")
            items.append((os.path.getmtime(full), key))
    items.sort(reverse=True)
    return [k for _, k in items]


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):
        pass

    # ---- plumbing -------------------------------------------------------------------------
    def base_url(self):
        return "http://" + (self.headers.get("Host") or "127.0.0.1:%d" % self.server.server_port)

    def record(self, form):
        line = json.dumps({"time": time.strftime("%Y-%m-%d %H:%M:%S"), "method": self.command,
                           "path": self.path, "fields": sorted(form.keys())}, ensure_ascii=False)
        with LOCK, open(path_of("requests.log"), "a", encoding="utf-8") as f:
            f.write(line + "\n")

    def send(self, code, body, ctype="application/json; charset=utf-8"):
        if not isinstance(body, bytes):
            body = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def read_form(self):
        """Returns (fields, files, body): fields name->str, files name->[(filename, bytes), ...] in sent order."""
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length else b""
        ctype = self.headers.get("Content-Type", "")
        fields, files = {}, {}
        if ctype.startswith("multipart/form-data"):
            msg = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
                b"Content-Type: " + ctype.encode() + b"\r\n\r\n" + body)
            for part in msg.iter_parts():
                name = part.get_param("name", header="content-disposition")
                data = part.get_payload(decode=True) or b""
                filename = part.get_filename()
                if filename is not None:
                    files.setdefault(name, []).append((filename, data))
                else:
                    fields[name] = data.decode("utf-8").strip()
        elif body:
            text = body.decode("utf-8", "replace")
            if ctype.startswith("application/json"):
                try:
                    fields = {k: str(v) for k, v in json.loads(text).items()}
                except (ValueError, AttributeError):
                    fields = {"body": text}
            else:
                fields = {k: v[-1] for k, v in urllib.parse.parse_qs(text, keep_blank_values=True).items()}
                if not fields:
                    fields = {"body": text}
        return fields, files, body

    # ---- GET: stored files ------------------------------------------------------------------
    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        self.record(dict(urllib.parse.parse_qsl(url.query)))
        rel = urllib.parse.unquote(url.path)
        for prefix, folder in (("/files/", "files"), ("/shared/", "shared")):
            if rel.startswith(prefix):
                try:
                    full = safe_join(path_of(folder), rel[len(prefix):])
                    with open(full, "rb") as f:
                        return self.send(200, f.read(), "application/octet-stream")
                except (OSError, ValueError):
                    return self.send(404, {"error": "not found"})
        if rel == "/":
            return self.send(200, b"cloud stand-in", "text/plain; charset=utf-8")
        self.send(404, {"error": "not found"})

    # ---- POST: services ---------------------------------------------------------------------
    def do_POST(self):
        fields, files, body = self.read_form()
        self.record(fields)
        route = urllib.parse.urlparse(self.path).path.rstrip("/") or "/"
        handler = ROUTES.get(route)
        if handler is None:
            return self.send(404, {"code": 404, "message": "unknown path " + route})
        try:
            handler(self, fields, files, body)
        except Exception as exc:  # a broken request gets a JSON error, the server keeps running
            self.send(500, {"code": 500, "message": str(exc)})

    # sign-in service (RegisterURL): one address, the request's "fun" says what is asked
    def account(self, f, files, body):
        fun = f.get("fun", "")
        accounts = load("accounts.json", [])
        if fun == "match.login":
            if f.get("accountType") == "email":
                user = next((a for a in accounts if a.get("email") and a["email"] == f.get("email")), None)
            else:
                user = next((a for a in accounts if a.get("phone") and a["phone"] == f.get("phone")), None)
            if user is None or user.get("password") != f.get("password"):
                return self.send(200, {"Success": "false", "Reason": "Wrong account or password", "data": None})
            return self.send(200, {"Success": "true", "Reason": "", "data": self.user_data(user, secrets.token_hex(16))})
        if fun == "user.getUserInfo":
            user = next((a for a in accounts if a["userid"] == f.get("userId")), None)
            if user is None:
                return self.send(200, {"Success": "false", "Reason": "No such user", "data": None})
            return self.send(200, {"Success": "true", "Reason": "", "data": self.user_data(user, "")})
        if fun == "soft.account.add":
            with LOCK:
                visitors = load("visitors.json", [])
                known = any(v.get("tourist_num") == f.get("tourist_num") for v in visitors)
                if not known:
                    visitors.append({"tourist_num": f.get("tourist_num", ""), "source": f.get("source", ""),
                                     "time": int(time.time())})
                    save("visitors.json", visitors)
            return self.send(200, {"Success": "true", "Reason": "registered" if not known else "known"})
        self.send(200, {"Success": "false", "Reason": "unknown fun " + fun, "data": None})

    def user_data(self, user, token):
        pic = user.get("head_pic", "")
        if pic.startswith("/"):
            pic = self.base_url() + pic
        return {"userid": user["userid"], "head_pic": pic, "token": token, "phone": user.get("phone", ""),
                "email": user.get("email", ""), "username": user.get("username", ""),
                "nickname": user.get("nickname", "")}

    # material synchronisation after the first sign-in (LogIn.FirstTime / Synchronous)
    def first_time(self, f, files, body):
        synced = load("synced.json", [])
        self.send(200, {"code": 200, "message": "",
                        "data": {"code": "done" if f.get("userid") in synced else "synchronous"}})

    def synchronous(self, f, files, body):
        with LOCK:
            synced = load("synced.json", [])
            if f.get("userid") not in synced:
                synced.append(f.get("userid"))
                save("synced.json", synced)
        self.send(200, {"code": 200, "message": "", "data": {"code": "success"}})

    def member_status(self, f, files, body):
        if not signature_ok(f):
            return self.send(200, {"code": 401, "message": "signature error"})
        m = load("members.json", {}).get(f.get("user_id", ""), {"status": "0", "expire_time": 0})
        self.send(200, {"code": 200, "message": "", "data": {"status": str(m.get("status", "0")),
                                                               "expire_time": int(m.get("expire_time", 0))}})

    def tool_website(self, f, files, body):
        if not signature_ok(f):
            return self.send(200, {"code": 401, "message": "signature error", "data": []})
        self.send(200, {"code": 200, "message": "", "data": load("tool_websites.json", [])})

    def latest_version(self, f, files, body):
        v = load("latest_version.json", None)
        if not v:
            return self.send(200, {"code": 404, "message": "no version published", "data": None})
        self.send(200, {"code": 200, "message": "", "data": v})

    def get_token(self, f, files, body):
        if not signature_ok(f):
            return self.send(200, {"code": 401, "message": "signature error", "data": None})
        token = secrets.token_hex(16)
        with LOCK:
            TOKENS[token] = time.time() + 3600
        self.send(200, {"code": 200, "message": "", "data": {"url": self.base_url() + "/qiniu/upload",
                                                               "data": token}})

    # Qiniu form upload: multipart token, key, file -> {"hash","key"}
    def qiniu_upload(self, f, files, body):
        token, key = f.get("token", ""), f.get("key", "")
        with LOCK:
            valid = TOKENS.get(token, 0) > time.time()
        if not valid:
            return self.send(401, {"error": "bad token"})
        if "file" not in files:
            return self.send(400, {"error": "file is missing"})
        data = files["file"][0][1]
        if not key:
            key = qiniu_etag(data)
        full = safe_join(path_of("files"), key)
        os.makedirs(os.path.dirname(full), exist_ok=True)
        with open(full, "wb") as out:
            out.write(data)
        self.send(200, {"hash": qiniu_etag(data), "key": key})

    def file_list(self, f, files, body, func):
        if not signature_ok(f):
            return self.send(200, {"code": 401, "message": "signature error", "data": []})
        user = f.get("user_id", "")
        if not user or "/" in user or ".." in user:
            return self.send(200, {"code": 400, "message": "user_id is missing", "data": []})
        keys = list_files("hm/%s/%s" % (user, func))
        # a preview image uploaded beside a file (same folder and name stem) is that file's img_url
        stems = {os.path.splitext(k)[0]: k for k in keys if not k.lower().endswith(IMAGES)}
        previews = {os.path.splitext(k)[0]: k for k in keys if k.lower().endswith(IMAGES)}
        items = []
        for key in keys:
            stem = os.path.splitext(key)[0]
            if key.lower().endswith(IMAGES) and stem in stems:
                continue
            img = previews.get(stem) if key != previews.get(stem) else None
            items.append({"name": key.rsplit("/", 1)[-1], "key": key,
                          "url": self.base_url() + "/files/" + urllib.parse.quote(key),
                          "img_url": self.base_url() + "/files/" + urllib.parse.quote(img) if img else ""})
        self.send(200, {"code": 200, "message": "", "data": items})

    def template_list(self, f, files, body):
        self.file_list(f, files, body, "template")

    def data_list(self, f, files, body):
        self.file_list(f, files, body, "data")

    def shared_list(self, f, files, body):
        if not signature_ok(f):
            return self.send(200, {"code": 401, "message": "signature error", "data": []})
        root = path_of("shared")
        names = sorted(os.listdir(root)) if os.path.isdir(root) else []
        items = [{"name": n, "key": "shared/" + n, "url": self.base_url() + "/shared/" + urllib.parse.quote(n),
                  "img_url": ""} for n in names if os.path.isfile(os.path.join(root, n))]
        self.send(200, {"code": 200, "message": "", "data": items})

    def to_pdf(self, f, files, body):
        if not signature_ok(f):
            return self.send(200, {"code": 401, "message": "signature error"})
        if "file" not in files:
            return self.send(200, {"code": 400, "message": "file is missing"})
        name, data = files["file"][0]
        name = os.path.basename(name.replace("\\", "/")) or "file"
        folder = "pdf/" + secrets.token_hex(8)
        out_dir = safe_join(path_of("files"), folder)
        os.makedirs(out_dir)
        src = os.path.join(out_dir, name)
        with open(src, "wb") as out:
            out.write(data)
        stem = os.path.splitext(name)[0]
        if not name.lower().endswith(".pdf"):
            office = shutil.which("soffice") or shutil.which("libreoffice")
            if office is None:
                return self.send(200, {"code": 500, "message": "no converter installed"})
            subprocess.run([office, "--headless", "--convert-to", "pdf", "--outdir", out_dir, src],
                           stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL, timeout=120)
            if not os.path.exists(os.path.join(out_dir, stem + ".pdf")):
                return self.send(200, {"code": 500, "message": "conversion failed"})
            name = stem + ".pdf"
        self.send(200, {"code": 200, "message": "",
                        "data": {"url": self.base_url() + "/files/" + folder + "/" + urllib.parse.quote(name)}})

    def daily_activity(self, f, files, body):
        with LOCK, open(path_of("daily_activity.jsonl"), "a", encoding="utf-8") as out:
            out.write(json.dumps(dict(f, time=int(time.time())), ensure_ascii=False) + "\n")
        self.send(200, {"code": 200, "message": ""})

    # page-view analytics (MainForm.AnalysisLog: JSON client_id, user_id, events)
    def analysis_log(self, f, files, body):
        with LOCK, open(path_of("analysis_log.jsonl"), "a", encoding="utf-8") as out:
            out.write(json.dumps(dict(f, time=int(time.time())), ensure_ascii=False) + "\n")
        self.send(200, {"code": 200, "message": ""})

    # log collection (Struct's native uploader) and the sign-in permission notice: stored as received
    def store_post(self, f, files, body):
        folder = path_of("logs")
        os.makedirs(folder, exist_ok=True)
        stamp = time.strftime("%Y%m%d%H%M%S") + "_" + secrets.token_hex(3)
        if files:
            for name, parts in files.items():
                for filename, data in parts:
                    with open(os.path.join(folder, stamp + "_" + os.path.basename(filename or name)), "wb") as out:
                        out.write(data)
        else:
            with open(os.path.join(folder, stamp + ".txt"), "wb") as out:
                out.write(body)
        self.send(200, {"code": 200, "message": ""})


ROUTES = {
    "/api/register": Handler.account,
    "/api/firsttime": Handler.first_time,
    "/api/synchronous": Handler.synchronous,
    "/api/tem.app_member/getMemberStatus": Handler.member_status,
    "/api/toolwebsite": Handler.tool_website,
    "/api/tem.app_public/getLatestVersion": Handler.latest_version,
    "/api/tem.app_public/dailyActivityReceiver": Handler.daily_activity,
    "/api/tem.app_public/analysisLog": Handler.analysis_log,
    "/api/tem.app_public/fileToPdf": Handler.to_pdf,
    "/api/tem.app_shared/getToken": Handler.get_token,
    "/api/tem.app_shared/getTemplateList": Handler.shared_list,
    "/api/tem.app_template/getList": Handler.template_list,
    "/api/tem.app_data/getList": Handler.data_list,
    "/api/collecteFileLogEncryption": Handler.store_post,
    "/design/design/singinpermission": Handler.store_post,
    "/qiniu/upload": Handler.qiniu_upload,
    "/": Handler.qiniu_upload,
}


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    ap = argparse.ArgumentParser(description="cloud stand-in")
    ap.add_argument("--port", type=int, default=int(os.environ.get("CLOUD_PORT", "18080")))
    ap.add_argument("--data", default=os.environ.get("CLOUD_DATA", os.path.join(here, "data")))
    args = ap.parse_args()
    global DATA
    DATA = os.path.abspath(args.data)
    os.makedirs(os.path.join(DATA, "files"), exist_ok=True)
    os.makedirs(os.path.join(DATA, "shared"), exist_ok=True)
    seed = os.path.join(here, "seed")
    for name in os.listdir(seed) if os.path.isdir(seed) else []:
        if not os.path.exists(os.path.join(DATA, name)):
            shutil.copy(os.path.join(seed, name), os.path.join(DATA, name))
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("cloud stand-in on http://127.0.0.1:%d, data in %s" % (args.port, DATA), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    sys.exit(main())
