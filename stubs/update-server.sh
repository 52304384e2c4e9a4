#!/usr/bin/env bash
# Stand-in for the update server, for runs by hand: serves FOLDER on 127.0.0.1 port 80 under the
# server names that Download.GetDownloads uses. Run as root (it edits /etc/hosts and takes port 80).
# Usage: stubs/update-server.sh FOLDER
set -e
folder=${1:?usage: $0 FOLDER}
grep -qE '^127\.0\.0\.1[[:space:]]+updates\.example([[:space:]]|$)' /etc/hosts || echo '127.0.0.1 updates.example' >> /etc/hosts
grep -qE '^127\.0\.0\.1[[:space:]]+www\.updates\.example([[:space:]]|$)' /etc/hosts || echo '127.0.0.1 www.updates.example' >> /etc/hosts
exec python3 -m http.server 80 --bind 127.0.0.1 --directory "$folder"
