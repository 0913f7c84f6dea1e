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
  # Mono notes on its output that the program's WPF attributes do not load; shown only on a failure.
  mono "$work/enc.exe" "$work/plain" "$out" > "$work/log" 2>&1 || { cat "$work/log" >&2; exit 1; }
  [ -s "$out" ] || { echo "make-pg1.sh: $1 not written" >&2; exit 1; }
}

# sru <name>: one SRU table from a block of "SRUKOD<code>=<worksheet>_<page>_<field>;" lines, each may
# carry a "# comment" after it (dropped). Writes Resources/SRU/_<name>.pg1 (SIE import and SRU export)
# and _<name>_k.pg1 (SRU import). In _<name>.pg1 a "-" before the box ("=-P_...") turns the SIE
# balance's sign (CreateControlNo: a negative control number negates the value), so credit balances
# (equity, liabilities, income) land as positive amounts; the export reads the box whatever the sign.
# An SRU file's amounts are already signed as the boxes are, so _<name>_k.pg1 drops the "-".
sru() {
  sed -e 's/[[:space:]]*#.*$//' -e '/^$/d' > "$work/sru"
  pg1 "002_FormsInit/src/Resources/SRU/_$1.pg1" < "$work/sru"
  sed -e 's/=-/=/' "$work/sru" | pg1 "002_FormsInit/src/Resources/SRU/_$1_k.pg1"
}

# INK2R (form 136), fiscal years ending Jan-Aug 2017.
sru R2 <<'TXT'
SRUKOD7201=P_R2_1_10;
SRUKOD7450=P_R2_2_55;
SRUKOD7550=P_R2_2_56;
TXT
