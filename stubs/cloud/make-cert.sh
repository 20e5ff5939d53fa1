#!/usr/bin/env bash
# Makes a throw-away CA and a certificate for DNS:localhost in the folder given (default
# /tmp/cloud-certs), and has Mono trust the CA, so the engine's https calls reach the stand-in
# cloud service on this machine. Nothing it makes is committed.
set -euo pipefail
dir="${1:-/tmp/cloud-certs}"
mkdir -p "$dir"
cd "$dir"
if [ ! -f localhost.pem ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=Security test CA $(date +%s%N)" -keyout ca.key -out ca.pem 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout localhost.key -out localhost.csr 2>/dev/null
  printf 'subjectAltName=DNS:localhost\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n' > ext.cnf
  openssl x509 -req -in localhost.csr -CA ca.pem -CAkey ca.key -CAcreateserial -days 30 -extfile ext.cnf -out localhost.pem 2>/dev/null
fi
cert-sync --quiet --user ca.pem
