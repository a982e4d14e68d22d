#!/usr/bin/env bash
# Builds the AT stand-ins: the web services server (AT.csproj, net10.0) and the FACTEMICLI jar from FACTEMICLI/*.java.
# The certificates assembly (Certificados/ATCertificados.csproj) is built with the tests, and carries the jar beside it.
set -euo pipefail
cd "$(dirname "$0")"
rm -rf FACTEMICLI/classes && mkdir -p FACTEMICLI/classes
javac -nowarn -d FACTEMICLI/classes FACTEMICLI/FACTEMICLI.java
jar --create --file FACTEMICLI/FACTEMICLI-standin.jar --main-class FACTEMICLI -C FACTEMICLI/classes .
dotnet build AT.csproj -nologo -v q -clp:NoSummary
