#!/usr/bin/env bash
# Builds the site and starts it with its database and stand-ins on http://127.0.0.1:8080/ until Ctrl-C.
source "$(dirname "$0")/common.sh"
trap stop_site EXIT
install_packages
build
start_site
echo "site on http://127.0.0.1:8080/ (Ctrl-C stops it)"
wait
