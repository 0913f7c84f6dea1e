#!/usr/bin/env bash
# Builds the encrypted .pg1 tables under 002_FormsInit/src/Resources from the plain text below,
# encrypted with the program's own CoreUtilities.FileUtilities.EncryptFile (the file format's DES;
# fixed key and IV, so two runs give the same bytes). Run from anywhere on a checkout; it builds
# WinSkatt.csproj first if bin/Debug/net48/WinSkatt.exe is missing.
#
# Each table is one call:  pg1 <output path relative to the repo root> <<'TXT' ... TXT
# The plain text is written as it stands in the block (LF line ends).
#
# SRU tables (Resources/SRU/_<worksheet>.pg1 and _<worksheet>_k.pg1): one
# "SRUKOD<SRU code>=<worksheet>_<page>_<field>;" line per field, read by WinSkattMain.CreateArray/
# CreateImportArray (SIE import, SRU import) and WinSkattExportSRU (SRU export).
set -euo pipefail
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/../../../.." && pwd)
cd "$root"
exe=bin/Debug/net48/WinSkatt.exe
if [ ! -f "$exe" ]; then
  dotnet build WinSkatt.csproj
fi
[ -f "$exe" ] || { echo "make-pg1.sh: $exe missing after build" >&2; exit 1; }

work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
cat > "$work/enc.cs" <<'CS'
public static class Enc
{
    public static int Main(string[] a)
    {
        return CoreUtilities.FileUtilities.EncryptFile(a[0], a[1]) ? 0 : 1;
    }
}
CS
mcs -nologo -out:"$work/enc.exe" -r:"$root/$exe" "$work/enc.cs"
cp "$root/$exe" "$work/"

# pg1 <output path relative to the repo root>: encrypts stdin to that file.
pg1() {
  local out="$root/$1"
  mkdir -p "$(dirname "$out")"
  cat > "$work/plain"
  rm -f "$out"
  mono "$work/enc.exe" "$work/plain" "$out"
  [ -s "$out" ] || { echo "make-pg1.sh: $1 not written" >&2; exit 1; }
}

# INK2R (form 136), fiscal years ending Jan-Aug 2017: SIE import and SRU export, and SRU import.
for t in _R2 _R2_k; do
pg1 002_FormsInit/src/Resources/SRU/$t.pg1 <<'TXT'
SRUKOD7201=P_R2_1_10;
SRUKOD7450=P_R2_2_55;
SRUKOD7550=P_R2_2_56;
TXT
done
