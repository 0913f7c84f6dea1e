#!/usr/bin/env bash
# Builds the SRU mapping tables that CreateImportArray/CreateArray decrypt from
# <program folder>\Resources\SRU\_<name>.pg1: one "SRUKOD<SRU code>=<form>_<page>_<field>;" line
# per field, encrypted with the program's own CoreUtilities.FileUtilities.EncryptFile.
# _R2.pg1 serves the SIE import to and the SRU export of INK2R (form 136), _R2_k.pg1 the SRU
# import of an INK2R file. Run from the repo root after `dotnet build`.
set -euo pipefail
dir=002_FormsInit/src/Resources/SRU
plain=$(mktemp)
cat > "$plain" <<'TXT'
SRUKOD7201=P_R2_1_10;
SRUKOD7450=P_R2_2_55;
SRUKOD7550=P_R2_2_56;
TXT
for name in _R2 _R2_k; do
  csharp -r:bin/Debug/net48/WinSkatt.dll -e "CoreUtilities.FileUtilities.EncryptFile(\"$plain\", \"$dir/$name.pg1\");"
done
rm -f "$plain"
