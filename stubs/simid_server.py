#!/usr/bin/env python3
# Stands in for the vendor's Sim ID server: checks technician logins, registers sims (next Sim ID),
# answers a sim's record and stores uploaded saves, all kept in a small JSON data file.
# Usage: simid_server.py [port] [data file]   (defaults 8642 and simid_data.json beside this file)
import json
import os
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "simid_data.json")
LOCK = threading.Lock()


def load():
    with open(DATA, encoding="utf-8") as f:
        return json.load(f)


def store(data):
    tmp = DATA + ".tmp"
    with open(tmp, "w", encoding="utf-8") as f:
        json.dump(data, f, indent=2)
    os.replace(tmp, DATA)


def find_sim(data, sim_id):
    return next((s for s in data["sims"] if str(s["simID"]) == sim_id), None)


class BadRequest(Exception):
    pass


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body=None):
        raw = json.dumps(body if body is not None else {"statusCode": str(status)}).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(raw)))
        self.end_headers()
        self.wfile.write(raw)

    def body(self):
        try:
            obj = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"null")
        except ValueError:
            raise BadRequest()
        if not isinstance(obj, dict):
            raise BadRequest()
        return obj

    def route(self, method):
        parts = [p for p in self.path.split("?")[0].split("/") if p]
        try:
            with LOCK:
                data = load()
                if method == "POST" and parts == ["login"]:
                    return self.login(data, self.body())
                if method == "POST" and parts == ["sims"]:
                    return self.new_sim(data, self.body())
                if method == "GET" and len(parts) == 2 and parts[0] == "sims":
                    sim = find_sim(data, parts[1])
                    if sim is None:
                        return self.reply(404)
                    return self.reply(200, {k: sim[k] for k in ("Name", "TeamviewerID", "SalesforceID")})
                if method == "POST" and len(parts) == 3 and parts[0] == "sims" and parts[2] == "saves":
                    return self.new_save(data, find_sim(data, parts[1]), self.body())
                self.reply(404)
        except BadRequest:
            self.reply(400)
        except Exception as e:
            self.log_error("server error: %r", e)
            self.reply(500)

    def login(self, data, req):
        tech = next((t for t in data["technicians"] if t["username"] == req.get("username")), None)
        if tech is None or tech["password"] != req.get("password"):
            return self.reply(401)
        answer = {"statusCode": "200"}
        answer.update({k: tech[k] for k in ("nameFirst", "nameLast", "username", "org", "userID", "orgID")})
        self.reply(200, answer)

    def new_sim(self, data, req):
        name = req.get("name")
        user = next((t for t in data["technicians"]
                     if t["userID"] == req.get("userID") and t["orgID"] == req.get("orgID")), None)
        if not isinstance(name, str) or not name.strip() or user is None:
            raise BadRequest()
        sim_id = max([s["simID"] for s in data["sims"]], default=0) + 1
        data["sims"].append({"simID": sim_id, "Name": name, "TeamviewerID": req.get("teamviewerID"),
                             "SalesforceID": req.get("salesforceID"), "userID": user["userID"],
                             "orgID": user["orgID"], "saves": []})
        store(data)
        self.reply(200, {"simID": sim_id})

    def new_save(self, data, sim, req):
        if sim is None:
            return self.reply(404)
        if not isinstance(req.get("save"), dict):
            raise BadRequest()
        save_id = max([v["saveID"] for s in data["sims"] for v in s["saves"]], default=0) + 1
        sim["saves"].append({"saveID": save_id, "userID": req.get("userID"), "save": req["save"]})
        store(data)
        self.reply(200, {"saveID": save_id})

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8642
    if len(sys.argv) > 2:
        DATA = os.path.abspath(sys.argv[2])
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
