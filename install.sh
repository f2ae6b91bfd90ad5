#!/usr/bin/env bash
# Lays the data that the programs read at run time into place (CommonApplicationData is /usr/share under Mono).
set -euo pipefail
cd "$(dirname "$0")"
# task rights read by the DefaultSecurityManager stand-in (stubs/Sage.Framework/ApplicationServices.cs)
install -D -m 644 stubs/Sage.Framework/TaskRights.xml /usr/share/Sage/ApplicationServices/TaskRights.xml
