#!/bin/bash
# Installs what the build, the tests and the program need on Debian, when it is missing.
set -e
need=""
for p in mono-devel xvfb xauth postgresql; do
    dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi
