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

# ---- Resources/Other/postnr.pg1 and Resources/Textfiles/Conversions/*.pg1 ----
# postnr.pg1: "<postcode>;<town>" a line, read by CoreCommonTypes.Date.GetPostAdress (MedieLevSRU,
# ByraUppgifter, P_FTGSBASUPPG_1, P_ANVANDARINFO_1). National data: a few real postcodes only.
# Conversions/<name>.pg1: the conversion scripts ConversionManager.Conversion reads, one for each
# HandleConversion call in WinSkattConversionManager. The first non-empty line names the type; no
# code names a field that moves in them, so each converts all (every old value is copied).
# pg1 <output path relative to the repo root> <<'TXT' ... TXT encrypts the block with
# CoreUtilities.FileUtilities.EncryptFile; this copy of it stands until the shared one is above.
pg1() {
  local root exe work
  root=$(cd "$(dirname "${BASH_SOURCE[0]}")/../../../.." && pwd)
  exe="$root/bin/Debug/net48/WinSkatt.exe"
  [ -f "$exe" ] || dotnet build "$root/WinSkatt.csproj"
  work=$(mktemp -d)
  printf '%s\n' 'public static class Enc { public static int Main(string[] a) { return CoreUtilities.FileUtilities.EncryptFile(a[0], a[1]) ? 0 : 1; } }' > "$work/enc.cs"
  mcs -nologo -out:"$work/enc.exe" -r:"$exe" "$work/enc.cs"
  cp "$exe" "$work/"
  cat > "$work/plain"
  mkdir -p "$(dirname "$root/$1")"
  rm -f "$root/$1"
  mono "$work/enc.exe" "$work/plain" "$root/$1" > "$work/log" 2>&1 || { cat "$work/log" >&2; rm -rf "$work"; exit 1; }
  rm -rf "$work"
  [ -s "$root/$1" ] || { echo "make-pg1.sh: $1 not written" >&2; exit 1; }
}

pg1 002_FormsInit/src/Resources/Other/postnr.pg1 <<'TXT'
10012;STOCKHOLM
10333;STOCKHOLM
17194;SOLNA
20580;MALMÖ
40482;GÖTEBORG
55189;JÖNKÖPING
75375;UPPSALA
TXT

for conversion in "2013.3.104 - 2013.4.101" "NR BILAGOR 2013.5.107 - 2013.10.101" \
  "2013.11.102 - 2013.11.103" "NR BILAGOR 2013.13.106 - 2014.1.101" "2014.1.101 - 2014.2.101" \
  "2014.2.102 - 2014.3.101" "2014.5.101 - 2014.5.102" "NR BILAGOR 2014.5.105 - 2015.1.101" \
  "2015.2.101 - 2015.3.101" "2015.4.101 - 2015.5.101" "NR BILAGOR 2015.5.103 - 2016.1.101" \
  "2016.1.102 - 2016.2.101" "2016.3.102 - 2016.4.101" "NR BILAGOR 2016.5.102 - 2017.1.101" \
  "2017.3.101 - 2017.4.101" "2017.5.101 - 2017.6.101"; do
pg1 "002_FormsInit/src/Resources/Textfiles/Conversions/$conversion.pg1" <<'TXT'
CONVERTALL
TXT
done
