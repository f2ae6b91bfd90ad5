#!/usr/bin/env bash
# Lays the data that the programs read at run time into place (CommonApplicationData is /usr/share under Mono).
set -euo pipefail
cd "$(dirname "$0")"
