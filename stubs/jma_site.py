#!/usr/bin/env python3
"""Stand-in for the Japan Meteorological Agency's site, for machines without a network.

It serves the ten-minute observation pages that the program downloads, built from the request's
query alone: a heading with the station and the day, and one table row for each ten-minute time
of that day with empty value cells, since it has no observations. The program reaches it through
its proxy setting: http_proxy=http://127.0.0.1:PORT. Usage: python3 jma_site.py PORT
"""
import html
import http.server
import sys
import urllib.parse

PAGES = {"/obd/stats/etrn/view/10min_s1.php", "/obd/stats/etrn/view/10min_a1.php"}
KEYS = ("prec_no", "block_no", "year", "month", "day")


def page(q):
    title = html.escape("{}年{}月{}日 10分ごとの値 (prec_no={}, block_no={})".format(
        q["year"], q["month"], q["day"], q["prec_no"], q["block_no"]))
    rows = "".join("<tr><td>{:02d}:{:02d}</td><td></td><td></td><td></td></tr>\n".format(*divmod(m, 60))
                   for m in range(10, 24 * 60 + 1, 10))
    return ("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{0}</title></head>\n"
            "<body><h1>{0}</h1>\n<table>\n<tr><th>時分</th><th>気温</th><th>降水量</th><th>風速</th></tr>\n"
            "{1}</table></body></html>\n").format(title, rows)


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        q = {k: v[0] for k, v in urllib.parse.parse_qs(url.query).items()}
        if url.path not in PAGES or any(k not in q for k in KEYS):
            self.send_error(404)
            return
        body = page(q).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
