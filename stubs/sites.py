#!/usr/bin/env python3
"""Stand-in for every web site MusicSpy calls (the contract is SITES.md in the shared folder).

An HTTP proxy on 127.0.0.1 that answers by host name from one catalog (catalog.tsv); HTTPS hosts
arrive as CONNECT and are answered with TLS, under a CA made with openssl at start.
Usage: sites.py DIR  (writes DIR/ca.pem, then DIR/port once it listens).
The update check advertises version SITES_VERSION (default 1.0, the program's own).
"""
import hashlib
import html
import json
import os
import re
import secrets
import ssl
import subprocess
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
SONGS = []
for line in open(os.path.join(HERE, "catalog.tsv"), encoding="utf-8"):
    if line.strip() and not line.startswith("#"):
        sid, artist, title, seconds, kbps, flags = (line.rstrip("\n").split("\t") + [""])[:6]
        SONGS.append(dict(id=sid, artist=artist, title=title, seconds=int(seconds), kbps=int(kbps),
                          flags=flags.split()))
BY_ID = {s["id"]: s for s in SONGS}
SC_HOSTS = ("api.sndcdn.com", "api.soundcloud.com")
BITRATES = [0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320]
FLAC_KBPS = 900
SESSIONS = set()
HASHES = {}


def mp3_size(seconds, kbps):
    # MPEG-1 Layer III at 48 kHz: a frame is 1152 samples (24 ms) of 3 * kbps bytes.
    return round(seconds * 1000 / 24) * 3 * kbps


def mp3(seconds, kbps):
    frame = bytes([0xFF, 0xFB, BITRATES.index(kbps) << 4 | 1 << 2, 0xC0]) + bytes(3 * kbps - 4)
    return frame * (mp3_size(seconds, kbps) // len(frame))


def flac_size(song):
    return song["seconds"] * FLAC_KBPS * 125


def words(text):
    return [w.lower() for w in re.split(r"[ +]+", text) if w]


def search(text):
    terms = words(text)
    return [s for s in SONGS if terms and all(w in (s["artist"] + " - " + s["title"]).lower() for w in terms)]


def esc(text):
    return html.escape(text, quote=True)


def js(value):
    return json.dumps(value, separators=(",", ":")).replace("/", "\\/")


def page(body):
    return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>%s</body></html>" % body


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    tunnel = None
    host = ""

    def log_message(self, fmt, *args):
        sys.stderr.write("sites: %s %s\n" % (self.host, fmt % args))

    def do_CONNECT(self):
        self.send_response(200, "Connection established")
        self.end_headers()
        self.connection = self.server.tls.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.tunnel = self.path.split(":")[0]
        self.close_connection = False
        while not self.close_connection:
            self.handle_one_request()

    def do_HEAD(self):
        self.do_GET(head=True)

    def do_GET(self, head=False):
        url = urlsplit(self.path)
        self.host = self.tunnel or url.hostname or self.headers.get("Host", "").split(":")[0]
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        status, ctype, body, headers = self.route(self.host, unquote(url.path), query)
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(status)
        for name, value in [("Content-Type", ctype), ("Content-Length", str(len(body)))] + headers:
            self.send_header(name, value)
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def route(self, host, path, q):
        media = re.search(r"/(\d+)/(\d+)[^/]*\.(mp3|flac)$", path)
        if media and media.group(2) in BY_ID:
            song, kbps = BY_ID[media.group(2)], int(media.group(1))
            if media.group(3) == "flac":
                return 200, "audio/flac", b"fLaC" + bytes(flac_size(song) - 4), []
            return 200, "audio/mpeg", mp3(song["seconds"], kbps), []
        if path.endswith(".jpg"):
            return 200, "image/jpeg", open(os.path.join(HERE, "blank.jpg"), "rb").read(), []
        handler = getattr(self, "site_" + host.replace(".", "_").replace("-", "_"), None)
        answer = handler(path, q) if handler else None
        return answer or (404, "text/plain", "not found", [])

    # Baidu music
    def site_music_baidu_com(self, path, q):
        if path == "/search/song":
            start, size = int(q.get("start", 0)), int(q.get("size", 20))
            items = "".join('<li><span class="song-title"><a href="/song/%s" title="%s">%s</a></span>'
                            '<span class="author_list" title="%s">%s</span></li>'
                            % (s["id"], esc(s["title"]), esc(s["title"]), esc(s["artist"]), esc(s["artist"]))
                            for s in search(q.get("key", ""))[start:start + size])
            return 200, "text/html; charset=utf-8", page(
                '<div class="search-song-list song-list song-list-hook"><ul>%s</ul></div>' % items), []
        if path == "/data/music/fmlink":
            song = BY_ID.get(q.get("songIds"))
            if not song:
                return 200, "application/json", '{"errorCode":22005,"data":""}', []
            link = {"songId": song["id"], "songName": song["title"], "time": song["seconds"],
                    "songLink": "http://file.qianqian.com/128/%s.mp3" % song["id"], "format": "mp3",
                    "rate": 128, "size": mp3_size(song["seconds"], 128), "linkinfo": {}}
            return 200, "application/json", js({"errorCode": 22000, "data": {"songList": [link]}}), []

    # The program's regex wants a field between "format" and "size" (SITES.md shows none there).
    def site_musicmini_baidu_com(self, path, q):
        song = BY_ID.get(q.get("songId"))
        if path != "/app/link/getLinks.php":
            return None
        if not song or "fm" in song["flags"]:
            return 200, "application/json", "[]", []
        files = [("flac", FLAC_KBPS, flac_size(song))] if "flac" in song["flags"] else []
        files.append(("mp3", song["kbps"], mp3_size(song["seconds"], song["kbps"])))
        file_list = [{"file_id": n + 1, "url": "http://file.qianqian.com/%d/%s.%s" % (kbps, song["id"], fmt),
                      "display_url": "http://file.qianqian.com/%s.%s" % (song["id"], fmt), "format": fmt,
                      "is_hq": int(kbps >= 320), "size": size, "kbps": kbps, "duration": song["seconds"], "hash": "%08x" % (n + 1)}
                     for n, (fmt, kbps, size) in enumerate(files)]
        return 200, "application/json", js([{"song_id": int(song["id"]), "file_list": file_list}]), []

    # SoundCloud (HTTPS)
    def site_api_sndcdn_com(self, path, q):
        if "client_id" not in q:
            return 401, "application/json", '{"errors":[{"error_message":"401 - Unauthorized"}]}', []
        if path == "/announcements":
            return 200, "application/json", '{"collection":[]}', []
        if path == "/search":
            found = search(q.get("q", ""))
            users = [{"kind": "user", "username": a} for a in dict.fromkeys(
                s["artist"] for s in found if all(w in s["artist"].lower() for w in words(q.get("q", ""))))]
            tracks = [self.track(s) for s in found]
            offset, limit = int(q.get("offset", 0)), int(q.get("limit", 20))
            found = users + tracks
            return 200, "application/json", js({"collection": found[offset:offset + limit],
                                                 "total_results": len(found)}), []

    def track(self, song):
        base = "https://api.soundcloud.com/tracks/%s" % song["id"]
        downloadable = "nodl" not in song["flags"]
        item = {"kind": "track", "id": int(song["id"]), "title": song["title"], "duration": song["seconds"] * 1000,
                "original_format": "mp3" if downloadable else "wav",
                "original_content_size": mp3_size(song["seconds"], song["kbps"]) if downloadable
                else song["seconds"] * 176400, "downloadable": downloadable}
        if downloadable:
            item["download_url"] = base + "/download"
        item.update(stream_url=base + "/stream", user={"username": song["artist"]})
        return item

    def site_api_soundcloud_com(self, path, q):
        m = re.match(r"/tracks/(\d+)/(stream|download)$", path)
        song = m and BY_ID.get(m.group(1))
        if "client_id" not in q:
            return 401, "text/plain", "401 - Unauthorized", []
        if not song or (m.group(2) == "download" and "nodl" in song["flags"]):
            return None
        kbps = 128 if m.group(2) == "stream" else song["kbps"]
        return 200, "audio/mpeg", mp3(song["seconds"], kbps), []

    # Xiami
    def site_www_xiami_com(self, path, q):
        m = re.match(r"/search/song/page/(\d+)$", path)
        if m:
            start = (int(m.group(1)) - 1) * 20
            rows = "".join('<tr><td class="chkbox"><input type="checkbox" name="recommendids" value="%s"></td>'
                           '<td class="song_name"><a href="/song/%s" title="%s">%s</a></td>'
                           '<td class="song_artist"><a title="%s">%s</a></td></tr>'
                           % (s["id"], s["id"], esc(s["title"]), esc(s["title"]), esc(s["artist"]), esc(s["artist"]))
                           for s in search(q.get("key", ""))[start:start + 20])
            return 200, "text/html; charset=utf-8", page('<table class="track_list">%s</table>' % rows), []
        m = re.match(r"/song/playlist/id/(\d+)$", path)
        song = m and BY_ID.get(m.group(1))
        if song:
            xml = ('<?xml version="1.0" encoding="utf-8"?><playlist><trackList><track>'
                   '<title><![CDATA[%s]]></title><album_name><![CDATA[%s]]></album_name>'
                   '<artist><![CDATA[%s]]></artist><song_id>%s</song_id>'
                   '<location>http://m5.file.xiami.com/%d/%s.mp3</location>'
                   '<pic>http://img.xiami.net/images/album/%s_1.jpg</pic></track></trackList></playlist>'
                   % (song["title"], song["artist"] + " Album", song["artist"], song["id"], song["kbps"],
                      song["id"], song["id"]))
            return 200, "text/xml; charset=utf-8", xml, []

    # Cloud-disk search
    def site_www_haatoo_com(self, path, q):
        m = re.match(r"/query/(.+)/(\d+)$", path)
        if m:
            start = (int(m.group(2)) - 1) * 20
            results = "".join('<div class="result"><a class="title" href="http://pan.baidu.com/s/%s" title="%s">%s</a>'
                              ' <span class="size">%.2fMB</span></div>'
                              % ("1m" + s["id"], esc(name(s)), esc(name(s)),
                                 mp3_size(s["seconds"], s["kbps"]) / 1024 / 1024)
                              for s in search(m.group(1))[start:start + 20])
            return 200, "text/html; charset=utf-8", page(results), []

    def site_pan_baidu_com(self, path, q):
        song = BY_ID.get(path[len("/s/1m"):]) if path.startswith("/s/1m") else None
        if song:
            return 200, "text/html; charset=utf-8", page("<h1>%s</h1><a href=\"http://d.pcs.baidu.com/%d/%s.mp3\">"
                                                         "下载</a>" % (esc(name(song)), song["kbps"], song["id"])), []

    # Mrtzcmp3
    def site_mrtzcmp3_net(self, path, q):
        if path == "/":
            code = secrets.token_hex(16)
            SESSIONS.add(code)
            return 200, "text/html; charset=utf-8", page("Mrtzcmp3"), [("Set-Cookie", "sessioncode=%s; path=/" % code)]
        session = re.search(r"sessioncode=([0-9a-f]+)", self.headers.get("Cookie", ""))
        if not session or session.group(1) not in SESSIONS:
            return 403, "text/plain", "forbidden", []
        if path == "/search.php":
            text = q.get("q", "")
            HASHES[hashlib.md5("%20".join(text.lower().split()).encode("utf-8")).hexdigest()] = text
            return 200, "text/html; charset=utf-8", page("searching"), []
        if path == "/pagechange.php":
            if q.get("hash") not in HASHES:
                return None
            found = search(HASHES[q["hash"]])
            start = (int(q.get("page", 1)) - 1) * 20
            rows = "".join('<div class="song"><span class="artist">%s</span><span class="title">%s</span>'
                           '<span class="time">%02d:%02d</span><a class="listen" href="/listen.php?id=%s">listen</a></div>'
                           % (esc(s["artist"]), esc(s["title"]), s["seconds"] // 60, s["seconds"] % 60, s["id"])
                           for s in found[start:start + 20])
            return 200, "text/html; charset=utf-8", page('<span id="count">%d</span>%s' % (len(found), rows)), []
        # The player reports an untagged file's name as its title; MainUi shows the grid's names
        # for a title holding "Get_a_a", so the file name carries it.
        if path == "/listen.php" and q.get("id") in BY_ID:
            song = BY_ID[q["id"]]
            return 302, "text/plain", "", [("Location", "http://mrtzcmp3.net/dl/%d/%s_Get_a_a.mp3" % (song["kbps"], song["id"]))]

    # Update check
    def site_updates_example(self, path, q):
        if path == "/version":
            return 200, "text/html; charset=utf-8", page('<meta content="文件名:V%s.zip 文件大小:1048576">'
                                                         % os.environ.get("SITES_VERSION", "1.0")), []
        if path == "/download":
            return 200, "text/html; charset=utf-8", page("<a href=\"/MusicSpy.zip\">MusicSpy</a>"), []


def name(song):
    return "%s - %s.mp3" % (song["artist"], song["title"])


def make_tls(folder):
    def openssl(*args):
        subprocess.run(("openssl",) + args, check=True, capture_output=True, cwd=folder)
    openssl("req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2", "-subj", "/CN=MusicSpy stand-in CA",
            "-keyout", "ca.key", "-out", "ca.pem")
    openssl("req", "-newkey", "rsa:2048", "-nodes", "-subj", "/CN=" + SC_HOSTS[0], "-keyout", "site.key",
            "-out", "site.csr")
    with open(os.path.join(folder, "san.ext"), "w") as f:
        f.write("subjectAltName=" + ",".join("DNS:" + h for h in SC_HOSTS) + "\n")
    openssl("x509", "-req", "-in", "site.csr", "-CA", "ca.pem", "-CAkey", "ca.key", "-CAcreateserial",
            "-days", "2", "-extfile", "san.ext", "-out", "site.pem")
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(folder, "site.pem"), os.path.join(folder, "site.key"))
    return context


if __name__ == "__main__":
    folder = sys.argv[1]
    server = ThreadingHTTPServer(("127.0.0.1", 0), Handler)
    server.daemon_threads = True
    server.tls = make_tls(folder)
    with open(os.path.join(folder, "port.tmp"), "w") as f:
        f.write(str(server.server_address[1]))
    os.rename(os.path.join(folder, "port.tmp"), os.path.join(folder, "port"))
    server.serve_forever()
