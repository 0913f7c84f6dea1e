#!/usr/bin/env bash
# Builds the encrypted .pg1 tables under src/Resources from the plain text below,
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
  pg1 "src/Resources/SRU/_$1.pg1" < "$work/sru"
  sed -e 's/=-/=/' "$work/sru" | pg1 "src/Resources/SRU/_$1_k.pg1"
}

# INK2R (form 183, every other fiscal year: P4). Page 1 is the balance sheet, in the form's order:
# assets 2.1-2.26 are the 26 boxes that SumAll adds into 48, equity and liabilities 2.27-2.50 the
# 24 boxes added into 98. Page 2 is the income statement: UpdatePage2's plus boxes (10, 11, 13, 14,
# 22, 24, 26, 31, then 40, 46, 47, 49, 51) take the income lines 3.1-3.25 and its minus boxes the
# cost lines, in the form's order; 55/56 hold the year's profit/loss (ExceptionHandler 7450/7550).
sru R2P4 <<'TXT'
SRUKOD7011=P_R2P4_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_R2P4_1_3;    # räkenskapsår t.o.m.
SRUKOD7201=P_R2P4_1_10;   # 2.1 koncessioner, patent, licenser, varumärken, hyresrätter, goodwill
SRUKOD7202=P_R2P4_1_11;   # 2.2 förskott immateriella anläggningstillgångar
SRUKOD7214=P_R2P4_1_12;   # 2.3 byggnader och mark
SRUKOD7215=P_R2P4_1_13;   # 2.4 maskiner, inventarier och övriga materiella anläggningstillgångar
SRUKOD7216=P_R2P4_1_14;   # 2.5 förbättringsutgifter på annans fastighet
SRUKOD7217=P_R2P4_1_15;   # 2.6 pågående nyanläggningar och förskott materiella anläggningstillgångar
SRUKOD7230=P_R2P4_1_16;   # 2.7 andelar i koncernföretag
SRUKOD7231=P_R2P4_1_17;   # 2.8 andelar i intresseföretag och gemensamt styrda företag
SRUKOD7233=P_R2P4_1_18;   # 2.9 ägarintressen i övriga företag, andra långfristiga värdepapper
SRUKOD7232=P_R2P4_1_19;   # 2.10 fordringar hos koncern-, intresse- och gemensamt styrda företag
SRUKOD7234=P_R2P4_1_20;   # 2.11 lån till delägare eller närstående
SRUKOD7235=P_R2P4_1_21;   # 2.12 fordringar ägarintressen, andra långfristiga fordringar
SRUKOD7241=P_R2P4_1_30;   # 2.13 råvaror och förnödenheter
SRUKOD7242=P_R2P4_1_31;   # 2.14 varor under tillverkning
SRUKOD7243=P_R2P4_1_32;   # 2.15 färdiga varor och handelsvaror
SRUKOD7244=P_R2P4_1_33;   # 2.16 övriga lagertillgångar
SRUKOD7245=P_R2P4_1_34;   # 2.17 pågående arbeten för annans räkning
SRUKOD7246=P_R2P4_1_35;   # 2.18 förskott till leverantörer
SRUKOD7251=P_R2P4_1_36;   # 2.19 kundfordringar
SRUKOD7252=P_R2P4_1_37;   # 2.20 fordringar hos koncern-, intresse- och gemensamt styrda företag
SRUKOD7261=P_R2P4_1_38;   # 2.21 övriga fordringar
SRUKOD7262=P_R2P4_1_39;   # 2.22 upparbetad men ej fakturerad intäkt
SRUKOD7263=P_R2P4_1_40;   # 2.23 förutbetalda kostnader och upplupna intäkter
SRUKOD7270=P_R2P4_1_41;   # 2.24 andelar i koncernföretag
SRUKOD7271=P_R2P4_1_42;   # 2.25 övriga kortfristiga placeringar
SRUKOD7281=P_R2P4_1_43;   # 2.26 kassa, bank och redovisningsmedel
SRUKOD7301=-P_R2P4_1_60;  # 2.27 bundet eget kapital
SRUKOD7302=-P_R2P4_1_61;  # 2.28 fritt eget kapital
SRUKOD7321=-P_R2P4_1_70;  # 2.29 periodiseringsfonder
SRUKOD7322=-P_R2P4_1_71;  # 2.30 ackumulerade överavskrivningar
SRUKOD7323=-P_R2P4_1_72;  # 2.31 övriga obeskattade reserver
SRUKOD7331=-P_R2P4_1_73;  # 2.32 avsättningar för pensioner enligt tryggandelagen
SRUKOD7332=-P_R2P4_1_74;  # 2.33 övriga avsättningar för pensioner
SRUKOD7333=-P_R2P4_1_75;  # 2.34 övriga avsättningar
SRUKOD7350=-P_R2P4_1_80;  # 2.35 obligationslån
SRUKOD7351=-P_R2P4_1_81;  # 2.36 checkräkningskredit (långfristig)
SRUKOD7352=-P_R2P4_1_82;  # 2.37 övriga skulder till kreditinstitut (långfristiga)
SRUKOD7353=-P_R2P4_1_83;  # 2.38 skulder till koncern-, intresse- och gemensamt styrda företag
SRUKOD7354=-P_R2P4_1_84;  # 2.39 övriga skulder (långfristiga)
SRUKOD7360=-P_R2P4_1_85;  # 2.40 checkräkningskredit (kortfristig)
SRUKOD7361=-P_R2P4_1_86;  # 2.41 övriga skulder till kreditinstitut (kortfristiga)
SRUKOD7362=-P_R2P4_1_87;  # 2.42 förskott från kunder
SRUKOD7363=-P_R2P4_1_88;  # 2.43 pågående arbeten för annans räkning
SRUKOD7364=-P_R2P4_1_90;  # 2.44 fakturerad men ej upparbetad intäkt
SRUKOD7365=-P_R2P4_1_91;  # 2.45 leverantörsskulder
SRUKOD7366=-P_R2P4_1_92;  # 2.46 växelskulder
SRUKOD7367=-P_R2P4_1_93;  # 2.47 skulder till koncern-, intresse- och gemensamt styrda företag
SRUKOD7368=-P_R2P4_1_94;  # 2.48 skatteskulder
SRUKOD7369=-P_R2P4_1_95;  # 2.49 övriga skulder (kortfristiga)
SRUKOD7370=-P_R2P4_1_96;  # 2.50 upplupna kostnader och förutbetalda intäkter
SRUKOD7410=-P_R2P4_2_10;  # 3.1 nettoomsättning
SRUKOD7411=-P_R2P4_2_11;  # 3.2 förändring av lager (+)
SRUKOD7510=P_R2P4_2_12;   # 3.2 förändring av lager (-)
SRUKOD7412=-P_R2P4_2_13;  # 3.3 aktiverat arbete för egen räkning
SRUKOD7413=-P_R2P4_2_14;  # 3.4 övriga rörelseintäkter
SRUKOD7511=P_R2P4_2_15;   # 3.5 råvaror och förnödenheter
SRUKOD7512=P_R2P4_2_16;   # 3.6 handelsvaror
SRUKOD7513=P_R2P4_2_17;   # 3.7 övriga externa kostnader
SRUKOD7514=P_R2P4_2_18;   # 3.8 personalkostnader
SRUKOD7515=P_R2P4_2_19;   # 3.9 av- och nedskrivningar av anläggningstillgångar
SRUKOD7516=P_R2P4_2_20;   # 3.10 nedskrivningar av omsättningstillgångar utöver normala
SRUKOD7517=P_R2P4_2_21;   # 3.11 övriga rörelsekostnader
SRUKOD7414=-P_R2P4_2_22;  # 3.12 resultat från andelar i koncernföretag (+)
SRUKOD7518=P_R2P4_2_23;   # 3.12 resultat från andelar i koncernföretag (-)
SRUKOD7415=-P_R2P4_2_24;  # 3.13 resultat från andelar i intresseföretag (+)
SRUKOD7519=P_R2P4_2_25;   # 3.13 resultat från andelar i intresseföretag (-)
SRUKOD7423=-P_R2P4_2_26;  # 3.14 resultat från övriga företag med ägarintresse (+)
SRUKOD7530=P_R2P4_2_27;   # 3.14 resultat från övriga företag med ägarintresse (-)
SRUKOD7416=-P_R2P4_2_31;  # 3.15 resultat från övriga finansiella anläggningstillgångar (+)
SRUKOD7520=P_R2P4_2_32;   # 3.15 resultat från övriga finansiella anläggningstillgångar (-)
SRUKOD7417=-P_R2P4_2_40;  # 3.16 övriga ränteintäkter och liknande resultatposter
SRUKOD7521=P_R2P4_2_41;   # 3.17 nedskrivningar av finansiella anläggningstillgångar och placeringar
SRUKOD7522=P_R2P4_2_42;   # 3.18 räntekostnader och liknande resultatposter
SRUKOD7524=P_R2P4_2_45;   # 3.19 lämnade koncernbidrag
SRUKOD7419=-P_R2P4_2_46;  # 3.20 mottagna koncernbidrag
SRUKOD7420=-P_R2P4_2_47;  # 3.21 återföring av periodiseringsfond
SRUKOD7525=P_R2P4_2_48;   # 3.22 avsättning till periodiseringsfond
SRUKOD7421=-P_R2P4_2_49;  # 3.23 förändring av överavskrivningar (+)
SRUKOD7526=P_R2P4_2_50;   # 3.23 förändring av överavskrivningar (-)
SRUKOD7422=-P_R2P4_2_51;  # 3.24 övriga bokslutsdispositioner (+)
SRUKOD7527=P_R2P4_2_52;   # 3.24 övriga bokslutsdispositioner (-)
SRUKOD7528=P_R2P4_2_53;   # 3.25 skatt på årets resultat
SRUKOD7450=P_R2P4_2_55;   # 3.26 årets resultat, vinst
SRUKOD7550=P_R2P4_2_56;   # 3.27 årets resultat, förlust
TXT

# INK2R (form 136), fiscal years ending Jan-Aug 2017: the same codes as R2P4 above on the same
# boxes (P_R2's SumAll adds the same balance boxes into 48 and 98, and UpdatePage2 the same plus and
# minus boxes), but for 3.15: P_R2's UpdatePage2 takes its plus/minus boxes 43/44 with the financial
# lines after 35, where P_R2P4's takes 31/32 into 29. SRUParser reads INK2R of a P1-P3 file as _R2_k.
sru R2 <<'TXT'
SRUKOD7011=P_R2_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_R2_1_3;    # räkenskapsår t.o.m.
SRUKOD7201=P_R2_1_10;   # 2.1 koncessioner, patent, licenser, varumärken, hyresrätter, goodwill
SRUKOD7202=P_R2_1_11;   # 2.2 förskott immateriella anläggningstillgångar
SRUKOD7214=P_R2_1_12;   # 2.3 byggnader och mark
SRUKOD7215=P_R2_1_13;   # 2.4 maskiner, inventarier och övriga materiella anläggningstillgångar
SRUKOD7216=P_R2_1_14;   # 2.5 förbättringsutgifter på annans fastighet
SRUKOD7217=P_R2_1_15;   # 2.6 pågående nyanläggningar och förskott materiella anläggningstillgångar
SRUKOD7230=P_R2_1_16;   # 2.7 andelar i koncernföretag
SRUKOD7231=P_R2_1_17;   # 2.8 andelar i intresseföretag och gemensamt styrda företag
SRUKOD7233=P_R2_1_18;   # 2.9 ägarintressen i övriga företag, andra långfristiga värdepapper
SRUKOD7232=P_R2_1_19;   # 2.10 fordringar hos koncern-, intresse- och gemensamt styrda företag
SRUKOD7234=P_R2_1_20;   # 2.11 lån till delägare eller närstående
SRUKOD7235=P_R2_1_21;   # 2.12 fordringar ägarintressen, andra långfristiga fordringar
SRUKOD7241=P_R2_1_30;   # 2.13 råvaror och förnödenheter
SRUKOD7242=P_R2_1_31;   # 2.14 varor under tillverkning
SRUKOD7243=P_R2_1_32;   # 2.15 färdiga varor och handelsvaror
SRUKOD7244=P_R2_1_33;   # 2.16 övriga lagertillgångar
SRUKOD7245=P_R2_1_34;   # 2.17 pågående arbeten för annans räkning
SRUKOD7246=P_R2_1_35;   # 2.18 förskott till leverantörer
SRUKOD7251=P_R2_1_36;   # 2.19 kundfordringar
SRUKOD7252=P_R2_1_37;   # 2.20 fordringar hos koncern-, intresse- och gemensamt styrda företag
SRUKOD7261=P_R2_1_38;   # 2.21 övriga fordringar
SRUKOD7262=P_R2_1_39;   # 2.22 upparbetad men ej fakturerad intäkt
SRUKOD7263=P_R2_1_40;   # 2.23 förutbetalda kostnader och upplupna intäkter
SRUKOD7270=P_R2_1_41;   # 2.24 andelar i koncernföretag
SRUKOD7271=P_R2_1_42;   # 2.25 övriga kortfristiga placeringar
SRUKOD7281=P_R2_1_43;   # 2.26 kassa, bank och redovisningsmedel
SRUKOD7301=-P_R2_1_60;  # 2.27 bundet eget kapital
SRUKOD7302=-P_R2_1_61;  # 2.28 fritt eget kapital
SRUKOD7321=-P_R2_1_70;  # 2.29 periodiseringsfonder
SRUKOD7322=-P_R2_1_71;  # 2.30 ackumulerade överavskrivningar
SRUKOD7323=-P_R2_1_72;  # 2.31 övriga obeskattade reserver
SRUKOD7331=-P_R2_1_73;  # 2.32 avsättningar för pensioner enligt tryggandelagen
SRUKOD7332=-P_R2_1_74;  # 2.33 övriga avsättningar för pensioner
SRUKOD7333=-P_R2_1_75;  # 2.34 övriga avsättningar
SRUKOD7350=-P_R2_1_80;  # 2.35 obligationslån
SRUKOD7351=-P_R2_1_81;  # 2.36 checkräkningskredit (långfristig)
SRUKOD7352=-P_R2_1_82;  # 2.37 övriga skulder till kreditinstitut (långfristiga)
SRUKOD7353=-P_R2_1_83;  # 2.38 skulder till koncern-, intresse- och gemensamt styrda företag
SRUKOD7354=-P_R2_1_84;  # 2.39 övriga skulder (långfristiga)
SRUKOD7360=-P_R2_1_85;  # 2.40 checkräkningskredit (kortfristig)
SRUKOD7361=-P_R2_1_86;  # 2.41 övriga skulder till kreditinstitut (kortfristiga)
SRUKOD7362=-P_R2_1_87;  # 2.42 förskott från kunder
SRUKOD7363=-P_R2_1_88;  # 2.43 pågående arbeten för annans räkning
SRUKOD7364=-P_R2_1_90;  # 2.44 fakturerad men ej upparbetad intäkt
SRUKOD7365=-P_R2_1_91;  # 2.45 leverantörsskulder
SRUKOD7366=-P_R2_1_92;  # 2.46 växelskulder
SRUKOD7367=-P_R2_1_93;  # 2.47 skulder till koncern-, intresse- och gemensamt styrda företag
SRUKOD7368=-P_R2_1_94;  # 2.48 skatteskulder
SRUKOD7369=-P_R2_1_95;  # 2.49 övriga skulder (kortfristiga)
SRUKOD7370=-P_R2_1_96;  # 2.50 upplupna kostnader och förutbetalda intäkter
SRUKOD7410=-P_R2_2_10;  # 3.1 nettoomsättning
SRUKOD7411=-P_R2_2_11;  # 3.2 förändring av lager (+)
SRUKOD7510=P_R2_2_12;   # 3.2 förändring av lager (-)
SRUKOD7412=-P_R2_2_13;  # 3.3 aktiverat arbete för egen räkning
SRUKOD7413=-P_R2_2_14;  # 3.4 övriga rörelseintäkter
SRUKOD7511=P_R2_2_15;   # 3.5 råvaror och förnödenheter
SRUKOD7512=P_R2_2_16;   # 3.6 handelsvaror
SRUKOD7513=P_R2_2_17;   # 3.7 övriga externa kostnader
SRUKOD7514=P_R2_2_18;   # 3.8 personalkostnader
SRUKOD7515=P_R2_2_19;   # 3.9 av- och nedskrivningar av anläggningstillgångar
SRUKOD7516=P_R2_2_20;   # 3.10 nedskrivningar av omsättningstillgångar utöver normala
SRUKOD7517=P_R2_2_21;   # 3.11 övriga rörelsekostnader
SRUKOD7414=-P_R2_2_22;  # 3.12 resultat från andelar i koncernföretag (+)
SRUKOD7518=P_R2_2_23;   # 3.12 resultat från andelar i koncernföretag (-)
SRUKOD7415=-P_R2_2_24;  # 3.13 resultat från andelar i intresseföretag (+)
SRUKOD7519=P_R2_2_25;   # 3.13 resultat från andelar i intresseföretag (-)
SRUKOD7423=-P_R2_2_26;  # 3.14 resultat från övriga företag med ägarintresse (+)
SRUKOD7530=P_R2_2_27;   # 3.14 resultat från övriga företag med ägarintresse (-)
SRUKOD7416=-P_R2_2_43;  # 3.15 resultat från övriga finansiella anläggningstillgångar (+)
SRUKOD7520=P_R2_2_44;   # 3.15 resultat från övriga finansiella anläggningstillgångar (-)
SRUKOD7417=-P_R2_2_40;  # 3.16 övriga ränteintäkter och liknande resultatposter
SRUKOD7521=P_R2_2_41;   # 3.17 nedskrivningar av finansiella anläggningstillgångar och placeringar
SRUKOD7522=P_R2_2_42;   # 3.18 räntekostnader och liknande resultatposter
SRUKOD7524=P_R2_2_45;   # 3.19 lämnade koncernbidrag
SRUKOD7419=-P_R2_2_46;  # 3.20 mottagna koncernbidrag
SRUKOD7420=-P_R2_2_47;  # 3.21 återföring av periodiseringsfond
SRUKOD7525=P_R2_2_48;   # 3.22 avsättning till periodiseringsfond
SRUKOD7421=-P_R2_2_49;  # 3.23 förändring av överavskrivningar (+)
SRUKOD7526=P_R2_2_50;   # 3.23 förändring av överavskrivningar (-)
SRUKOD7422=-P_R2_2_51;  # 3.24 övriga bokslutsdispositioner (+)
SRUKOD7527=P_R2_2_52;   # 3.24 övriga bokslutsdispositioner (-)
SRUKOD7528=P_R2_2_53;   # 3.25 skatt på årets resultat
SRUKOD7450=P_R2_2_55;   # 3.26 årets resultat, vinst
SRUKOD7550=P_R2_2_56;   # 3.27 årets resultat, förlust
TXT

# INK2S (form 216, P4): SumAll adds the plus boxes and takes the minus boxes into 66 (overskott,
# 7670) or 67 (underskott, 7770). 10/11 take R2's result (7650/7750), 12 R2's tax (4.3a), 24 the
# computed standard income on tax allocation reserves (4.6a) and 36 0.4 % of fund shares (4.6b),
# 28 the income of a negative acquisition cost (its "kod 4.6d" text), 32/33 N4's deferral and
# reversal (4.7c/d), 34/35 BAA's gain and loss (4.7e/f), 41/43 N3B's surplus and deficit (4.8b/c),
# 44/45 K7/K8's property adjustment (4.10), 60/61 N8's forest deduction and reversals (4.11/4.12),
# 130-133 the accountant and audit choices (ExceptionHandler 8040/8041/8044/8045). An SRU file of
# INK2S is exported only, never imported from an SIE file: no signs.
sru 2SP4 <<'TXT'
SRUKOD7011=P_2SP4_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_2SP4_1_3;    # räkenskapsår t.o.m.
SRUKOD7650=P_2SP4_1_10;   # 4.1 årets resultat, vinst
SRUKOD7750=P_2SP4_1_11;   # 4.2 årets resultat, förlust
SRUKOD7651=P_2SP4_1_12;   # 4.3a skatt på årets resultat
SRUKOD7652=P_2SP4_1_13;   # 4.3b nedskrivning av finansiella tillgångar
SRUKOD7653=P_2SP4_1_14;   # 4.3c andra bokförda kostnader
SRUKOD7751=P_2SP4_1_20;   # 4.4a lämnade koncernbidrag
SRUKOD7764=P_2SP4_1_21;   # 4.4b andra ej bokförda kostnader
SRUKOD7752=P_2SP4_1_22;   # 4.5a ackordsvinster
SRUKOD7753=P_2SP4_1_23;   # 4.5b utdelning
SRUKOD7754=P_2SP4_1_26;   # 4.5c andra bokförda intäkter
SRUKOD7654=P_2SP4_1_24;   # 4.6a schablonintäkt på periodiseringsfonder
SRUKOD7668=P_2SP4_1_36;   # 4.6b schablonintäkt på fondandelar
SRUKOD7655=P_2SP4_1_25;   # 4.6c mottagna koncernbidrag
SRUKOD7674=P_2SP4_1_28;   # 4.6d intäkt negativ justerad anskaffningsutgift
SRUKOD7665=P_2SP4_1_27;   # 4.6e andra ej bokförda intäkter
SRUKOD7755=P_2SP4_1_30;   # 4.7a bokförd vinst
SRUKOD7656=P_2SP4_1_31;   # 4.7b bokförd förlust
SRUKOD7756=P_2SP4_1_32;   # 4.7c uppskov med kapitalvinst enligt N4
SRUKOD7657=P_2SP4_1_33;   # 4.7d återfört uppskov enligt N4
SRUKOD7658=P_2SP4_1_34;   # 4.7e kapitalvinst för beskattningsåret
SRUKOD7757=P_2SP4_1_35;   # 4.7f kapitalförlust som ska dras av
SRUKOD7758=P_2SP4_1_40;   # 4.8a bokförd intäkt/vinst, handelsbolag
SRUKOD7659=P_2SP4_1_41;   # 4.8b skattemässigt överskott enligt N3B
SRUKOD7660=P_2SP4_1_42;   # 4.8d bokförd kostnad/förlust, handelsbolag
SRUKOD7759=P_2SP4_1_43;   # 4.8c skattemässigt underskott enligt N3B
SRUKOD7662=P_2SP4_1_44;   # 4.10 korrigering vid avyttring av näringsfastighet/-bostadsrätt (+)
SRUKOD7762=P_2SP4_1_45;   # 4.10 korrigering vid avyttring av näringsfastighet/-bostadsrätt (-)
SRUKOD7661=P_2SP4_1_46;   # 4.9 justering för avskrivning på byggnader m.m. (+)
SRUKOD7761=P_2SP4_1_47;   # 4.9 justering för avskrivning på byggnader m.m. (-)
SRUKOD7763=P_2SP4_1_60;   # 4.11 skogs-/substansminskningsavdrag
SRUKOD7663=P_2SP4_1_61;   # 4.12 återföringar vid avyttring av fastighet
SRUKOD7664=P_2SP4_1_62;   # 4.13 andra skattemässiga justeringar (+)
SRUKOD7765=P_2SP4_1_63;   # 4.13 andra skattemässiga justeringar (-)
SRUKOD7766=P_2SP4_1_64;   # 4.14a outnyttjat underskott från föregående år
SRUKOD7666=P_2SP4_1_65;   # 4.14b reduktion av underskott, beloppsspärr, ackord, konkurs
SRUKOD7667=P_2SP4_1_68;   # 4.14c reduktion av underskott, koncernbidrags-/fusionsspärr: free box 68
SRUKOD7670=P_2SP4_1_66;   # 4.15 överskott
SRUKOD7770=P_2SP4_1_67;   # 4.16 underskott
SRUKOD8040=P_2SP4_1_130;  # uppdragstagare har biträtt: ja
SRUKOD8041=P_2SP4_1_131;  # uppdragstagare har biträtt: nej
SRUKOD8044=P_2SP4_1_132;  # årsredovisningen reviderad: ja
SRUKOD8045=P_2SP4_1_133;  # årsredovisningen reviderad: nej
TXT

# Account-to-SRU proposals of the SRU check (LoadSruIndelning, GetKontoSru1/2): Row elements whose
# cells Column1..Column3 fill the SruIndelning table's Kontointervall ("a-b" or one account), SRU1
# and SRU2 ("0": none). The INK2 template serves main forms 135 and 182 (GetPathToMall), by BAS
# account class onto the INK2R codes of _R2P4 above.
pg1 "src/Resources/XML/Konto SRU/SRU Aktiebolag mfl INK2.pg1" <<'TXT'
<?xml version="1.0" encoding="utf-8"?>
<SruIndelning>
<Row><Column1>1000-1079</Column1><Column2>7201</Column2><Column3>0</Column3></Row>
<Row><Column1>1080-1099</Column1><Column2>7202</Column2><Column3>0</Column3></Row>
<Row><Column1>1100-1119</Column1><Column2>7214</Column2><Column3>0</Column3></Row>
<Row><Column1>1120-1129</Column1><Column2>7216</Column2><Column3>0</Column3></Row>
<Row><Column1>1130-1179</Column1><Column2>7214</Column2><Column3>0</Column3></Row>
<Row><Column1>1180-1189</Column1><Column2>7217</Column2><Column3>0</Column3></Row>
<Row><Column1>1190-1199</Column1><Column2>7214</Column2><Column3>0</Column3></Row>
<Row><Column1>1200-1279</Column1><Column2>7215</Column2><Column3>0</Column3></Row>
<Row><Column1>1280-1289</Column1><Column2>7217</Column2><Column3>0</Column3></Row>
<Row><Column1>1290-1299</Column1><Column2>7215</Column2><Column3>0</Column3></Row>
<Row><Column1>1310-1319</Column1><Column2>7230</Column2><Column3>0</Column3></Row>
<Row><Column1>1320-1329</Column1><Column2>7232</Column2><Column3>0</Column3></Row>
<Row><Column1>1330-1339</Column1><Column2>7231</Column2><Column3>0</Column3></Row>
<Row><Column1>1340-1349</Column1><Column2>7232</Column2><Column3>0</Column3></Row>
<Row><Column1>1350-1359</Column1><Column2>7233</Column2><Column3>0</Column3></Row>
<Row><Column1>1360-1369</Column1><Column2>7234</Column2><Column3>0</Column3></Row>
<Row><Column1>1370-1399</Column1><Column2>7235</Column2><Column3>0</Column3></Row>
<Row><Column1>1400-1439</Column1><Column2>7241</Column2><Column3>0</Column3></Row>
<Row><Column1>1440-1449</Column1><Column2>7242</Column2><Column3>0</Column3></Row>
<Row><Column1>1450-1469</Column1><Column2>7243</Column2><Column3>0</Column3></Row>
<Row><Column1>1470-1479</Column1><Column2>7245</Column2><Column3>0</Column3></Row>
<Row><Column1>1480-1489</Column1><Column2>7246</Column2><Column3>0</Column3></Row>
<Row><Column1>1490-1499</Column1><Column2>7244</Column2><Column3>0</Column3></Row>
<Row><Column1>1500-1559</Column1><Column2>7251</Column2><Column3>0</Column3></Row>
<Row><Column1>1560-1589</Column1><Column2>7252</Column2><Column3>0</Column3></Row>
<Row><Column1>1590-1599</Column1><Column2>7251</Column2><Column3>0</Column3></Row>
<Row><Column1>1600-1619</Column1><Column2>7261</Column2><Column3>0</Column3></Row>
<Row><Column1>1620-1629</Column1><Column2>7262</Column2><Column3>0</Column3></Row>
<Row><Column1>1630-1699</Column1><Column2>7261</Column2><Column3>0</Column3></Row>
<Row><Column1>1700-1799</Column1><Column2>7263</Column2><Column3>0</Column3></Row>
<Row><Column1>1800-1859</Column1><Column2>7271</Column2><Column3>0</Column3></Row>
<Row><Column1>1860-1869</Column1><Column2>7270</Column2><Column3>0</Column3></Row>
<Row><Column1>1870-1899</Column1><Column2>7271</Column2><Column3>0</Column3></Row>
<Row><Column1>1900-1999</Column1><Column2>7281</Column2><Column3>0</Column3></Row>
<Row><Column1>2000-2089</Column1><Column2>7301</Column2><Column3>0</Column3></Row>
<Row><Column1>2090-2099</Column1><Column2>7302</Column2><Column3>0</Column3></Row>
<Row><Column1>2100-2149</Column1><Column2>7321</Column2><Column3>0</Column3></Row>
<Row><Column1>2150-2159</Column1><Column2>7322</Column2><Column3>0</Column3></Row>
<Row><Column1>2160-2199</Column1><Column2>7323</Column2><Column3>0</Column3></Row>
<Row><Column1>2200-2219</Column1><Column2>7331</Column2><Column3>0</Column3></Row>
<Row><Column1>2220-2229</Column1><Column2>7333</Column2><Column3>0</Column3></Row>
<Row><Column1>2230-2239</Column1><Column2>7332</Column2><Column3>0</Column3></Row>
<Row><Column1>2240-2299</Column1><Column2>7333</Column2><Column3>0</Column3></Row>
<Row><Column1>2300-2329</Column1><Column2>7350</Column2><Column3>0</Column3></Row>
<Row><Column1>2330-2339</Column1><Column2>7351</Column2><Column3>0</Column3></Row>
<Row><Column1>2340-2359</Column1><Column2>7352</Column2><Column3>0</Column3></Row>
<Row><Column1>2360-2379</Column1><Column2>7353</Column2><Column3>0</Column3></Row>
<Row><Column1>2380-2399</Column1><Column2>7354</Column2><Column3>0</Column3></Row>
<Row><Column1>2400-2409</Column1><Column2>7365</Column2><Column3>0</Column3></Row>
<Row><Column1>2410-2419</Column1><Column2>7361</Column2><Column3>0</Column3></Row>
<Row><Column1>2420-2429</Column1><Column2>7362</Column2><Column3>0</Column3></Row>
<Row><Column1>2430-2439</Column1><Column2>7363</Column2><Column3>0</Column3></Row>
<Row><Column1>2440-2449</Column1><Column2>7365</Column2><Column3>0</Column3></Row>
<Row><Column1>2450-2459</Column1><Column2>7364</Column2><Column3>0</Column3></Row>
<Row><Column1>2460-2469</Column1><Column2>7367</Column2><Column3>0</Column3></Row>
<Row><Column1>2470-2479</Column1><Column2>7366</Column2><Column3>0</Column3></Row>
<Row><Column1>2480-2489</Column1><Column2>7360</Column2><Column3>0</Column3></Row>
<Row><Column1>2490-2499</Column1><Column2>7369</Column2><Column3>0</Column3></Row>
<Row><Column1>2500-2599</Column1><Column2>7368</Column2><Column3>0</Column3></Row>
<Row><Column1>2600-2899</Column1><Column2>7369</Column2><Column3>0</Column3></Row>
<Row><Column1>2900-2999</Column1><Column2>7370</Column2><Column3>0</Column3></Row>
<Row><Column1>3000-3799</Column1><Column2>7410</Column2><Column3>0</Column3></Row>
<Row><Column1>3800-3899</Column1><Column2>7412</Column2><Column3>0</Column3></Row>
<Row><Column1>3900-3999</Column1><Column2>7413</Column2><Column3>0</Column3></Row>
<Row><Column1>4000-4899</Column1><Column2>7511</Column2><Column3>0</Column3></Row>
<Row><Column1>4900-4999</Column1><Column2>7411</Column2><Column3>7510</Column3></Row>
<Row><Column1>5000-6999</Column1><Column2>7513</Column2><Column3>0</Column3></Row>
<Row><Column1>7000-7699</Column1><Column2>7514</Column2><Column3>0</Column3></Row>
<Row><Column1>7700-7729</Column1><Column2>7515</Column2><Column3>0</Column3></Row>
<Row><Column1>7730-7739</Column1><Column2>7516</Column2><Column3>0</Column3></Row>
<Row><Column1>7740-7899</Column1><Column2>7515</Column2><Column3>0</Column3></Row>
<Row><Column1>7900-7999</Column1><Column2>7517</Column2><Column3>0</Column3></Row>
<Row><Column1>8000-8099</Column1><Column2>7414</Column2><Column3>7518</Column3></Row>
<Row><Column1>8100-8199</Column1><Column2>7415</Column2><Column3>7519</Column3></Row>
<Row><Column1>8200-8299</Column1><Column2>7416</Column2><Column3>7520</Column3></Row>
<Row><Column1>8300-8399</Column1><Column2>7417</Column2><Column3>0</Column3></Row>
<Row><Column1>8400-8499</Column1><Column2>7522</Column2><Column3>0</Column3></Row>
<Row><Column1>8500-8809</Column1><Column2>7522</Column2><Column3>0</Column3></Row>
<Row><Column1>8810-8819</Column1><Column2>7420</Column2><Column3>7525</Column3></Row>
<Row><Column1>8820-8829</Column1><Column2>7419</Column2><Column3>0</Column3></Row>
<Row><Column1>8830-8839</Column1><Column2>7524</Column2><Column3>0</Column3></Row>
<Row><Column1>8840-8849</Column1><Column2>7419</Column2><Column3>7524</Column3></Row>
<Row><Column1>8850-8859</Column1><Column2>7421</Column2><Column3>7526</Column3></Row>
<Row><Column1>8860-8899</Column1><Column2>7422</Column2><Column3>7527</Column3></Row>
<Row><Column1>8900-8989</Column1><Column2>7528</Column2><Column3>0</Column3></Row>
<Row><Column1>8990-8999</Column1><Column2>7450</Column2><Column3>7550</Column3></Row>
</SruIndelning>
TXT

# ---- INK3 and INK4 (forms R3*, 3S*, 3K*, 3SU*, R4*, 4S*) ----
# The R/S pages fill boxes 2 and 3 with the fiscal year (PreProcessForm); the export formats 7011/
# 7012 as dates. INK3R/INK4R's balance sheet and income statement lines, INK3S's and INK4S's other
# adjustment lines, INK3K and the rest of INK3SU are not here: no code or comment names their SRU
# codes, and the program's INK3R/INK4R (11 and 17/18 asset boxes) do not follow INK2R's lines.

# INK3R (form 194, P4).
sru R3P4 <<'TXT'
SRUKOD7011=P_R3P4_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_R3P4_1_3;    # räkenskapsår t.o.m.
TXT

# INK3R (form 191), fiscal years ending Jan-Aug 2017.
sru R3 <<'TXT'
SRUKOD7011=P_R3_1_2;      # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_R3_1_3;      # räkenskapsår t.o.m.
TXT

# INK3S (form 212, P4): 20/21 take R3's result (194005080/081), SumAll sums into 40 (överskott) or
# 41 (underskott); 70/71 and 80/81 are the accountant and audit pairs. ExceptionHandler names
# 8686/8786 (20/21), 8695/8795 (40/41) and 8040/8041/8044/8045 (70/71/80/81).
sru 3SP4 <<'TXT'
SRUKOD7011=P_3SP4_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_3SP4_1_3;    # räkenskapsår t.o.m.
SRUKOD8686=P_3SP4_1_20;   # redovisat resultat, överskott (R3)
SRUKOD8786=P_3SP4_1_21;   # redovisat resultat, underskott (R3)
SRUKOD8695=P_3SP4_1_40;   # överskott
SRUKOD8795=P_3SP4_1_41;   # underskott
SRUKOD8040=P_3SP4_1_70;   # uppdragstagare har biträtt: ja
SRUKOD8041=P_3SP4_1_71;   # uppdragstagare har biträtt: nej
SRUKOD8044=P_3SP4_1_80;   # årsredovisningen reviderad: ja
SRUKOD8045=P_3SP4_1_81;   # årsredovisningen reviderad: nej
TXT

# INK3S (form 202), fiscal years ending Jan-Aug 2017: the same boxes (ExceptionHandler, case 202).
sru 3S <<'TXT'
SRUKOD7011=P_3S_1_2;      # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_3S_1_3;      # räkenskapsår t.o.m.
SRUKOD8686=P_3S_1_20;     # redovisat resultat, överskott (R3)
SRUKOD8786=P_3S_1_21;     # redovisat resultat, underskott (R3)
SRUKOD8695=P_3S_1_40;     # överskott
SRUKOD8795=P_3S_1_41;     # underskott
SRUKOD8040=P_3S_1_70;     # uppdragstagare har biträtt: ja
SRUKOD8041=P_3S_1_71;     # uppdragstagare har biträtt: nej
SRUKOD8044=P_3S_1_80;     # årsredovisningen reviderad: ja
SRUKOD8045=P_3S_1_81;     # årsredovisningen reviderad: nej
TXT

# INK3SU (form 215, P4): Format writes 8620 from 215000050 and 8840 from 215005040.
sru 3SUP4 <<'TXT'
SRUKOD8620=P_3SUP4_1_50;  # användaridentitet
SRUKOD8840=P_3SUP4_2_40;  # avsändarens e-post
TXT

# INK3SU (form 204), fiscal years ending Jan-Aug 2017: Format reads 204000050 and 204000040.
sru 3SU <<'TXT'
SRUKOD8620=P_3SU_1_50;    # användaridentitet
SRUKOD8840=P_3SU_1_40;    # avsändarens e-post
TXT

# INK4R (form 219, P4).
sru R4P4 <<'TXT'
SRUKOD7011=P_R4P4_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_R4P4_1_3;    # räkenskapsår t.o.m.
TXT

# INK4R (form 141), fiscal years ending Jan-Aug 2017.
sru R4 <<'TXT'
SRUKOD7011=P_R4_1_2;      # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_R4_1_3;      # räkenskapsår t.o.m.
TXT

# INK4S (form 218, P4): 30/31 take R4's result (219005052/053); ExceptionHandler names 7650 (30)
# and 7750 (31).
sru 4SP4 <<'TXT'
SRUKOD7011=P_4SP4_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_4SP4_1_3;    # räkenskapsår t.o.m.
SRUKOD7650=P_4SP4_1_30;   # årets resultat, vinst (R4)
SRUKOD7750=P_4SP4_1_31;   # årets resultat, förlust (R4)
TXT

# INK4S (form 209), fiscal years ending Jan-Aug 2017: the same boxes (ExceptionHandler, case 209).
sru 4S <<'TXT'
SRUKOD7011=P_4S_1_2;      # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_4S_1_3;      # räkenskapsår t.o.m.
SRUKOD7650=P_4S_1_30;     # årets resultat, vinst (R4)
SRUKOD7750=P_4S_1_31;     # årets resultat, förlust (R4)
TXT

# INK4DU (forms 145 and 221): import only. ExportDelagare writes each partner row from its boxes
# (40, 50 ... 260: 8100 the identity, +1 to +5 8101-8105, +6 7050) with no table. SRUParser reads
# INK4DU of a P1-P3 file as _4DU_k and of a P4 file as _4DUP4_k, and FullImport hands every value
# that lands in a 4DU box to SRUImport4DU, which writes its text into the next empty identity box
# (40, 50 ... 190) whatever box the table names: so only the identity 8100 is mapped, to the first
# row's; the amounts, 7050 and the dates would land there as identities.
pg1 src/Resources/SRU/_4DU_k.pg1 <<'TXT'
SRUKOD8100=P_4DU_1_40;
TXT
pg1 src/Resources/SRU/_4DUP4_k.pg1 <<'TXT'
SRUKOD8100=P_4DUP4_1_40;
TXT

# ---- NE, NEA and the N-forms ----
# NE (form 187; the SIE import's visual form name, the SRU export's worksheet name, the SRU import's
# "NE" as a physical person's form). Page 1 is the balance sheet and the income statement: B1-B9 are
# the nine asset boxes that UpdatePage1 adds into 44, B10-B16 the seven boxes of equity and
# liabilities it adds into 104 (80/90, B11/B12, open only with årsbokslut, box 25), R1-R4 the plus and
# R5-R8 the minus boxes it adds into 64, R9/R10 the depreciation boxes it takes from 64 into 120
# (R11, bokfört resultat). Page 2's 75/76 hold the surplus and deficit (ExceptionHandler 7630/7730),
# page 1's 130/131 the accountant choice (8046/8047).
sru NE <<'TXT'
SRUKOD7011=P_NE_1_12;     # räkenskapsår fr.o.m. (CheckRYear)
SRUKOD7012=P_NE_1_13;     # räkenskapsår t.o.m.
SRUKOD7200=P_NE_1_30;     # B1 immateriella anläggningstillgångar
SRUKOD7210=P_NE_1_31;     # B2 byggnader och markanläggningar
SRUKOD7211=P_NE_1_32;     # B3 mark och andra tillgångar som inte får skrivas av
SRUKOD7212=P_NE_1_33;     # B4 maskiner och inventarier
SRUKOD7213=P_NE_1_34;     # B5 övriga anläggningstillgångar
SRUKOD7240=P_NE_1_40;     # B6 varulager
SRUKOD7250=P_NE_1_41;     # B7 kundfordringar
SRUKOD7260=P_NE_1_42;     # B8 övriga fordringar
SRUKOD7280=P_NE_1_43;     # B9 kassa och bank
SRUKOD7300=-P_NE_1_70;    # B10 eget kapital
SRUKOD7380=-P_NE_1_80;    # B11 obeskattade reserver
SRUKOD7381=-P_NE_1_90;    # B12 avsättningar
SRUKOD7382=-P_NE_1_100;   # B13 låneskulder
SRUKOD7383=-P_NE_1_101;   # B14 skatteskulder
SRUKOD7384=-P_NE_1_102;   # B15 leverantörsskulder
SRUKOD7385=-P_NE_1_103;   # B16 övriga skulder
SRUKOD7400=-P_NE_1_50;    # R1 försäljning och utfört arbete samt övriga momspliktiga intäkter
SRUKOD7401=-P_NE_1_51;    # R2 momsfria intäkter
SRUKOD7402=-P_NE_1_52;    # R3 bil- och bostadsförmån m.m.
SRUKOD7403=-P_NE_1_53;    # R4 ränteintäkter m.m.
SRUKOD7500=P_NE_1_60;     # R5 varor, material och tjänster
SRUKOD7501=P_NE_1_61;     # R6 övriga externa kostnader
SRUKOD7502=P_NE_1_62;     # R7 anställd personal
SRUKOD7503=P_NE_1_63;     # R8 räntekostnader m.m.
SRUKOD7504=P_NE_1_110;    # R9 av- och nedskrivningar av byggnader och markanläggningar
SRUKOD7505=P_NE_1_111;    # R10 av- och nedskrivningar av maskiner, inventarier och immateriella tillgångar
SRUKOD7440=P_NE_1_120;    # R11 bokfört resultat
SRUKOD7630=P_NE_2_75;     # överskott (ExceptionHandler)
SRUKOD7730=P_NE_2_76;     # underskott
SRUKOD8046=P_NE_1_130;    # uppdragstagare har biträtt: ja
SRUKOD8047=P_NE_1_131;    # uppdragstagare har biträtt: nej
TXT

# NEA (form 188): page 1 has NE's boxes and codes (UpdatePage1's 44, 64, 104 and 120 as on NE);
# page 2's 30/31 hold the surplus and deficit that NE takes into its 21/22 (ExceptionHandler
# 7680/7780).
sru NEA <<'TXT'
SRUKOD7011=P_NEA_1_12;    # räkenskapsår fr.o.m. (CheckRYear)
SRUKOD7012=P_NEA_1_13;    # räkenskapsår t.o.m.
SRUKOD7200=P_NEA_1_30;    # B1 immateriella anläggningstillgångar
SRUKOD7210=P_NEA_1_31;    # B2 byggnader och markanläggningar
SRUKOD7211=P_NEA_1_32;    # B3 mark och andra tillgångar som inte får skrivas av
SRUKOD7212=P_NEA_1_33;    # B4 maskiner och inventarier
SRUKOD7213=P_NEA_1_34;    # B5 övriga anläggningstillgångar
SRUKOD7240=P_NEA_1_40;    # B6 varulager
SRUKOD7250=P_NEA_1_41;    # B7 kundfordringar
SRUKOD7260=P_NEA_1_42;    # B8 övriga fordringar
SRUKOD7280=P_NEA_1_43;    # B9 kassa och bank
SRUKOD7300=-P_NEA_1_70;   # B10 eget kapital
SRUKOD7380=-P_NEA_1_80;   # B11 obeskattade reserver
SRUKOD7381=-P_NEA_1_90;   # B12 avsättningar
SRUKOD7382=-P_NEA_1_100;  # B13 låneskulder
SRUKOD7383=-P_NEA_1_101;  # B14 skatteskulder
SRUKOD7384=-P_NEA_1_102;  # B15 leverantörsskulder
SRUKOD7385=-P_NEA_1_103;  # B16 övriga skulder
SRUKOD7400=-P_NEA_1_50;   # R1 försäljning och utfört arbete samt övriga momspliktiga intäkter
SRUKOD7401=-P_NEA_1_51;   # R2 momsfria intäkter
SRUKOD7402=-P_NEA_1_52;   # R3 bil- och bostadsförmån m.m.
SRUKOD7403=-P_NEA_1_53;   # R4 ränteintäkter m.m.
SRUKOD7500=P_NEA_1_60;    # R5 varor, material och tjänster
SRUKOD7501=P_NEA_1_61;    # R6 övriga externa kostnader
SRUKOD7502=P_NEA_1_62;    # R7 anställd personal
SRUKOD7503=P_NEA_1_63;    # R8 räntekostnader m.m.
SRUKOD7504=P_NEA_1_110;   # R9 av- och nedskrivningar av byggnader och markanläggningar
SRUKOD7505=P_NEA_1_111;   # R10 av- och nedskrivningar av maskiner, inventarier och immateriella tillgångar
SRUKOD7440=P_NEA_1_120;   # R11 bokfört resultat
SRUKOD7680=P_NEA_2_30;    # överskott (ExceptionHandler)
SRUKOD7780=P_NEA_2_31;    # underskott
TXT

# BNE (form 647, the program's own income statement attachment to NE/NEA; filled by the SIE import
# "till BNE", never exported). SumAll adds each block into the subtotal that NE/NEA take as R1-R8
# (18, 25, 35, 45, 69, 97, 108, 114); each code lands in the first box its block sums.
sru BNE <<'TXT'
SRUKOD7400=-P_BNE_1_10;   # R1 försäljning, momspliktiga intäkter (block 10-15, into 18)
SRUKOD7401=-P_BNE_1_20;   # R2 momsfria intäkter (block 20-23, into 25)
SRUKOD7402=-P_BNE_1_30;   # R3 bil- och bostadsförmån m.m. (block 30-33, into 35)
SRUKOD7403=-P_BNE_1_40;   # R4 ränteintäkter m.m. (block 40-42, into 45)
SRUKOD7500=P_BNE_1_60;    # R5 varor, material och tjänster (block 60-66, into 69)
SRUKOD7501=P_BNE_1_80;    # R6 övriga externa kostnader (block 80-95, into 97)
SRUKOD7502=P_BNE_1_100;   # R7 anställd personal (block 100-106, into 108)
SRUKOD7503=P_BNE_1_110;   # R8 räntekostnader m.m. (block 110-112, into 114)
TXT

# N3A (form 196): page 2's positive and negative räntefördelning, 28 and 30
# (CalculateFordelningsUnderlagRF; ExceptionHandler 6534/6633).
sru N3A <<'TXT'
SRUKOD6534=P_N3A_2_28;    # positiv räntefördelning
SRUKOD6633=P_N3A_2_30;    # negativ räntefördelning
TXT

# N3B (form 197) and N3BP4 (form 241): SumAll's surplus/deficit 24/25 (INK2S 4.8b/c) and the final
# surplus/deficit 38/39 (ExceptionHandler 7830/7930, 7809/7909).
sru N3B <<'TXT'
SRUKOD7830=P_N3B_1_24;    # överskott (into INK2S 4.8b)
SRUKOD7930=P_N3B_1_25;    # underskott (into INK2S 4.8c)
SRUKOD7809=P_N3B_1_38;    # överskott after 31-37
SRUKOD7909=P_N3B_1_39;    # underskott after 31-37
TXT

sru N3BP4 <<'TXT'
SRUKOD7830=P_N3BP4_1_24;  # överskott (into INK2S 4.8b)
SRUKOD7930=P_N3BP4_1_25;  # underskott (into INK2S 4.8c)
SRUKOD7809=P_N3BP4_1_38;  # överskott after 31-37
SRUKOD7909=P_N3BP4_1_39;  # underskott after 31-37
TXT

# Account-to-SRU proposals for main form 102 (GetPathToMall): sole traders' BAS accounts onto NE's
# codes above. "SRU Enskild firma NE" serves an årsbokslut, "SRU Förenklad K1 NE" a förenklat
# årsbokslut (IsForenklatArsbokslut), which has no obeskattade reserver or avsättningar (NE's
# 80/90, B11/B12, stay locked without årsbokslut): the same rows without 2100-2299.
ne_proposals() {
  echo '<?xml version="1.0" encoding="utf-8"?>'
  echo '<SruIndelning>'
  while read -r range sru1 sru2; do
    [ -n "$range" ] || continue
    if [ "$1" = K1 ] && { [ "$range" = 2100-2199 ] || [ "$range" = 2200-2299 ]; }; then continue; fi
    echo "<Row><Column1>$range</Column1><Column2>$sru1</Column2><Column3>$sru2</Column3></Row>"
  done <<'ROWS'
1000-1099 7200 0
1100-1129 7210 0
1130-1149 7211 0
1150-1199 7210 0
1200-1299 7212 0
1300-1399 7213 0
1400-1499 7240 0
1500-1599 7250 0
1600-1899 7260 0
1900-1999 7280 0
2000-2099 7300 0
2100-2199 7380 0
2200-2299 7381 0
2300-2399 7382 0
2400-2409 7384 0
2410-2419 7382 0
2420-2439 7385 0
2440-2449 7384 0
2450-2479 7385 0
2480-2489 7382 0
2490-2499 7385 0
2500-2699 7383 0
2700-2999 7385 0
3000-3099 7400 0
3100-3199 7401 0
3200-3999 7400 0
4000-4999 7500 0
5000-6999 7501 0
7000-7699 7502 0
7700-7819 7505 0
7820-7829 7504 0
7830-7899 7505 0
7900-7999 7501 0
8000-8399 7403 0
8400-8499 7503 0
ROWS
  echo '</SruIndelning>'
}
ne_proposals NE | pg1 "src/Resources/XML/Konto SRU/SRU Enskild firma NE.pg1"
ne_proposals K1 | pg1 "src/Resources/XML/Konto SRU/SRU Förenklad K1 NE.pg1"

# ---- K-forms, T-forms and the INK1 attachments ----
# A private person's SRU file is always period P4 (WinSkattMain.GetPeriod), and SRUParser adds "P4" to
# the form name of every form but K10, K10A, K12, N3A, NE, NEA, T1 and T2: the SRU import of those
# other K-forms reads _<form>P4_k.pg1. sru_p4 <name> writes _<name>.pg1 and _<name>_k.pg1 as sru does,
# and _<name>P4_k.pg1 beside them.
sru_p4() {
  tee "$work/p4" | sru "$1"
  sed -e 's/[[:space:]]*#.*$//' -e '/^$/d' -e 's/=-/=/' "$work/p4" | pg1 "src/Resources/SRU/_$1P4_k.pg1"
}

# K4 (form 225). Page 1 is section A: nine rows of seven boxes from 8 (antal, beteckning,
# försäljningspris, omkostnadsbelopp, 12 unused, vinst, förlust; the dates are 160-168), summed by
# UpdatePage1 into 208-211. Page 2 holds C from 169 and D from 278: seven rows each of antal,
# beteckning, datum, försäljningspris, omkostnadsbelopp, vinst, förlust, summed by UpdatePage2 into
# 260/261/266/267 and 360/361/420/423 (the sums P_1 takes into INK1).
sru_p4 K4 <<'TXT'
SRUKOD3100=P_K4_1_8;      # A rad 1 antal
SRUKOD3101=P_K4_1_9;      # A rad 1 beteckning
SRUKOD3102=P_K4_1_10;     # A rad 1 försäljningspris
SRUKOD3103=P_K4_1_11;     # A rad 1 omkostnadsbelopp
SRUKOD3104=P_K4_1_13;     # A rad 1 vinst
SRUKOD3105=P_K4_1_14;     # A rad 1 förlust
SRUKOD3110=P_K4_1_15;     # A rad 2 antal
SRUKOD3111=P_K4_1_16;     # A rad 2 beteckning
SRUKOD3112=P_K4_1_17;     # A rad 2 försäljningspris
SRUKOD3113=P_K4_1_18;     # A rad 2 omkostnadsbelopp
SRUKOD3114=P_K4_1_20;     # A rad 2 vinst
SRUKOD3115=P_K4_1_21;     # A rad 2 förlust
SRUKOD3120=P_K4_1_22;     # A rad 3 antal
SRUKOD3121=P_K4_1_23;     # A rad 3 beteckning
SRUKOD3122=P_K4_1_24;     # A rad 3 försäljningspris
SRUKOD3123=P_K4_1_25;     # A rad 3 omkostnadsbelopp
SRUKOD3124=P_K4_1_27;     # A rad 3 vinst
SRUKOD3125=P_K4_1_28;     # A rad 3 förlust
SRUKOD3130=P_K4_1_29;     # A rad 4 antal
SRUKOD3131=P_K4_1_30;     # A rad 4 beteckning
SRUKOD3132=P_K4_1_31;     # A rad 4 försäljningspris
SRUKOD3133=P_K4_1_32;     # A rad 4 omkostnadsbelopp
SRUKOD3134=P_K4_1_34;     # A rad 4 vinst
SRUKOD3135=P_K4_1_35;     # A rad 4 förlust
SRUKOD3140=P_K4_1_36;     # A rad 5 antal
SRUKOD3141=P_K4_1_37;     # A rad 5 beteckning
SRUKOD3142=P_K4_1_38;     # A rad 5 försäljningspris
SRUKOD3143=P_K4_1_39;     # A rad 5 omkostnadsbelopp
SRUKOD3144=P_K4_1_41;     # A rad 5 vinst
SRUKOD3145=P_K4_1_42;     # A rad 5 förlust
SRUKOD3150=P_K4_1_43;     # A rad 6 antal
SRUKOD3151=P_K4_1_44;     # A rad 6 beteckning
SRUKOD3152=P_K4_1_45;     # A rad 6 försäljningspris
SRUKOD3153=P_K4_1_46;     # A rad 6 omkostnadsbelopp
SRUKOD3154=P_K4_1_48;     # A rad 6 vinst
SRUKOD3155=P_K4_1_49;     # A rad 6 förlust
SRUKOD3160=P_K4_1_50;     # A rad 7 antal
SRUKOD3161=P_K4_1_51;     # A rad 7 beteckning
SRUKOD3162=P_K4_1_52;     # A rad 7 försäljningspris
SRUKOD3163=P_K4_1_53;     # A rad 7 omkostnadsbelopp
SRUKOD3164=P_K4_1_55;     # A rad 7 vinst
SRUKOD3165=P_K4_1_56;     # A rad 7 förlust
SRUKOD3170=P_K4_1_57;     # A rad 8 antal
SRUKOD3171=P_K4_1_58;     # A rad 8 beteckning
SRUKOD3172=P_K4_1_59;     # A rad 8 försäljningspris
SRUKOD3173=P_K4_1_60;     # A rad 8 omkostnadsbelopp
SRUKOD3174=P_K4_1_62;     # A rad 8 vinst
SRUKOD3175=P_K4_1_63;     # A rad 8 förlust
SRUKOD3180=P_K4_1_64;     # A rad 9 antal
SRUKOD3181=P_K4_1_65;     # A rad 9 beteckning
SRUKOD3182=P_K4_1_66;     # A rad 9 försäljningspris
SRUKOD3183=P_K4_1_67;     # A rad 9 omkostnadsbelopp
SRUKOD3184=P_K4_1_69;     # A rad 9 vinst
SRUKOD3185=P_K4_1_70;     # A rad 9 förlust
SRUKOD3300=P_K4_1_208;    # A summa försäljningspris
SRUKOD3301=P_K4_1_209;    # A summa omkostnadsbelopp
SRUKOD3304=P_K4_1_210;    # A summa vinst
SRUKOD3305=P_K4_1_211;    # A summa förlust
SRUKOD3310=P_K4_2_169;    # C rad 1 antal
SRUKOD3311=P_K4_2_170;    # C rad 1 beteckning
SRUKOD3312=P_K4_2_172;    # C rad 1 försäljningspris
SRUKOD3313=P_K4_2_173;    # C rad 1 omkostnadsbelopp
SRUKOD3314=P_K4_2_174;    # C rad 1 vinst
SRUKOD3315=P_K4_2_175;    # C rad 1 förlust
SRUKOD3320=P_K4_2_176;    # C rad 2 antal
SRUKOD3321=P_K4_2_177;    # C rad 2 beteckning
SRUKOD3322=P_K4_2_179;    # C rad 2 försäljningspris
SRUKOD3323=P_K4_2_180;    # C rad 2 omkostnadsbelopp
SRUKOD3324=P_K4_2_181;    # C rad 2 vinst
SRUKOD3325=P_K4_2_182;    # C rad 2 förlust
SRUKOD3330=P_K4_2_183;    # C rad 3 antal
SRUKOD3331=P_K4_2_184;    # C rad 3 beteckning
SRUKOD3332=P_K4_2_186;    # C rad 3 försäljningspris
SRUKOD3333=P_K4_2_187;    # C rad 3 omkostnadsbelopp
SRUKOD3334=P_K4_2_188;    # C rad 3 vinst
SRUKOD3335=P_K4_2_189;    # C rad 3 förlust
SRUKOD3340=P_K4_2_190;    # C rad 4 antal
SRUKOD3341=P_K4_2_191;    # C rad 4 beteckning
SRUKOD3342=P_K4_2_193;    # C rad 4 försäljningspris
SRUKOD3343=P_K4_2_194;    # C rad 4 omkostnadsbelopp
SRUKOD3344=P_K4_2_195;    # C rad 4 vinst
SRUKOD3345=P_K4_2_196;    # C rad 4 förlust
SRUKOD3350=P_K4_2_197;    # C rad 5 antal
SRUKOD3351=P_K4_2_198;    # C rad 5 beteckning
SRUKOD3352=P_K4_2_200;    # C rad 5 försäljningspris
SRUKOD3353=P_K4_2_201;    # C rad 5 omkostnadsbelopp
SRUKOD3354=P_K4_2_202;    # C rad 5 vinst
SRUKOD3355=P_K4_2_203;    # C rad 5 förlust
SRUKOD3360=P_K4_2_204;    # C rad 6 antal
SRUKOD3361=P_K4_2_205;    # C rad 6 beteckning
SRUKOD3362=P_K4_2_207;    # C rad 6 försäljningspris
SRUKOD3363=P_K4_2_208;    # C rad 6 omkostnadsbelopp
SRUKOD3364=P_K4_2_209;    # C rad 6 vinst
SRUKOD3365=P_K4_2_210;    # C rad 6 förlust
SRUKOD3370=P_K4_2_211;    # C rad 7 antal
SRUKOD3371=P_K4_2_212;    # C rad 7 beteckning
SRUKOD3372=P_K4_2_214;    # C rad 7 försäljningspris
SRUKOD3373=P_K4_2_215;    # C rad 7 omkostnadsbelopp
SRUKOD3374=P_K4_2_216;    # C rad 7 vinst
SRUKOD3375=P_K4_2_217;    # C rad 7 förlust
SRUKOD3400=P_K4_2_260;    # C summa försäljningspris
SRUKOD3401=P_K4_2_261;    # C summa omkostnadsbelopp
SRUKOD3403=P_K4_2_266;    # C summa vinst
SRUKOD3404=P_K4_2_267;    # C summa förlust
SRUKOD3410=P_K4_2_278;    # D rad 1 antal
SRUKOD3411=P_K4_2_279;    # D rad 1 beteckning
SRUKOD3412=P_K4_2_281;    # D rad 1 försäljningspris
SRUKOD3413=P_K4_2_282;    # D rad 1 omkostnadsbelopp
SRUKOD3414=P_K4_2_283;    # D rad 1 vinst
SRUKOD3415=P_K4_2_284;    # D rad 1 förlust
SRUKOD3420=P_K4_2_285;    # D rad 2 antal
SRUKOD3421=P_K4_2_286;    # D rad 2 beteckning
SRUKOD3422=P_K4_2_288;    # D rad 2 försäljningspris
SRUKOD3423=P_K4_2_289;    # D rad 2 omkostnadsbelopp
SRUKOD3424=P_K4_2_290;    # D rad 2 vinst
SRUKOD3425=P_K4_2_291;    # D rad 2 förlust
SRUKOD3430=P_K4_2_292;    # D rad 3 antal
SRUKOD3431=P_K4_2_293;    # D rad 3 beteckning
SRUKOD3432=P_K4_2_295;    # D rad 3 försäljningspris
SRUKOD3433=P_K4_2_296;    # D rad 3 omkostnadsbelopp
SRUKOD3434=P_K4_2_297;    # D rad 3 vinst
SRUKOD3435=P_K4_2_298;    # D rad 3 förlust
SRUKOD3440=P_K4_2_299;    # D rad 4 antal
SRUKOD3441=P_K4_2_300;    # D rad 4 beteckning
SRUKOD3442=P_K4_2_302;    # D rad 4 försäljningspris
SRUKOD3443=P_K4_2_303;    # D rad 4 omkostnadsbelopp
SRUKOD3444=P_K4_2_304;    # D rad 4 vinst
SRUKOD3445=P_K4_2_305;    # D rad 4 förlust
SRUKOD3450=P_K4_2_306;    # D rad 5 antal
SRUKOD3451=P_K4_2_307;    # D rad 5 beteckning
SRUKOD3452=P_K4_2_309;    # D rad 5 försäljningspris
SRUKOD3453=P_K4_2_310;    # D rad 5 omkostnadsbelopp
SRUKOD3454=P_K4_2_311;    # D rad 5 vinst
SRUKOD3455=P_K4_2_312;    # D rad 5 förlust
SRUKOD3460=P_K4_2_313;    # D rad 6 antal
SRUKOD3461=P_K4_2_314;    # D rad 6 beteckning
SRUKOD3462=P_K4_2_316;    # D rad 6 försäljningspris
SRUKOD3463=P_K4_2_317;    # D rad 6 omkostnadsbelopp
SRUKOD3464=P_K4_2_318;    # D rad 6 vinst
SRUKOD3465=P_K4_2_319;    # D rad 6 förlust
SRUKOD3470=P_K4_2_320;    # D rad 7 antal
SRUKOD3471=P_K4_2_321;    # D rad 7 beteckning
SRUKOD3472=P_K4_2_323;    # D rad 7 försäljningspris
SRUKOD3473=P_K4_2_324;    # D rad 7 omkostnadsbelopp
SRUKOD3474=P_K4_2_325;    # D rad 7 vinst
SRUKOD3475=P_K4_2_326;    # D rad 7 förlust
SRUKOD3500=P_K4_2_360;    # D summa försäljningspris
SRUKOD3501=P_K4_2_361;    # D summa omkostnadsbelopp
SRUKOD3503=P_K4_2_420;    # D summa vinst
SRUKOD3504=P_K4_2_423;    # D summa förlust
TXT

# INK2S (form 137, fiscal years ending Jan-Aug 2017): the same boxes as 2SP4 above (SumAll adds the
# same plus and minus boxes into 66/67, 10/11 take R2's 55/56, ExceptionHandler 137 pairs the same
# codes), so the same codes. SRUParser reads INK2S of a P1-P3 file as _2S_k.
sru 2S <<'TXT'
SRUKOD7011=P_2S_1_2;    # räkenskapsår fr.o.m. (PreProcessForm)
SRUKOD7012=P_2S_1_3;    # räkenskapsår t.o.m.
SRUKOD7650=P_2S_1_10;   # 4.1 årets resultat, vinst
SRUKOD7750=P_2S_1_11;   # 4.2 årets resultat, förlust
SRUKOD7651=P_2S_1_12;   # 4.3a skatt på årets resultat
SRUKOD7652=P_2S_1_13;   # 4.3b nedskrivning av finansiella tillgångar
SRUKOD7653=P_2S_1_14;   # 4.3c andra bokförda kostnader
SRUKOD7751=P_2S_1_20;   # 4.4a lämnade koncernbidrag
SRUKOD7764=P_2S_1_21;   # 4.4b andra ej bokförda kostnader
SRUKOD7752=P_2S_1_22;   # 4.5a ackordsvinster
SRUKOD7753=P_2S_1_23;   # 4.5b utdelning
SRUKOD7754=P_2S_1_26;   # 4.5c andra bokförda intäkter
SRUKOD7654=P_2S_1_24;   # 4.6a schablonintäkt på periodiseringsfonder
SRUKOD7668=P_2S_1_36;   # 4.6b schablonintäkt på fondandelar
SRUKOD7655=P_2S_1_25;   # 4.6c mottagna koncernbidrag
SRUKOD7674=P_2S_1_28;   # 4.6d intäkt negativ justerad anskaffningsutgift
SRUKOD7665=P_2S_1_27;   # 4.6e andra ej bokförda intäkter
SRUKOD7755=P_2S_1_30;   # 4.7a bokförd vinst
SRUKOD7656=P_2S_1_31;   # 4.7b bokförd förlust
SRUKOD7756=P_2S_1_32;   # 4.7c uppskov med kapitalvinst enligt N4
SRUKOD7657=P_2S_1_33;   # 4.7d återfört uppskov enligt N4
SRUKOD7658=P_2S_1_34;   # 4.7e kapitalvinst för beskattningsåret
SRUKOD7757=P_2S_1_35;   # 4.7f kapitalförlust som ska dras av
SRUKOD7758=P_2S_1_40;   # 4.8a bokförd intäkt/vinst, handelsbolag
SRUKOD7659=P_2S_1_41;   # 4.8b skattemässigt överskott enligt N3B
SRUKOD7660=P_2S_1_42;   # 4.8d bokförd kostnad/förlust, handelsbolag
SRUKOD7759=P_2S_1_43;   # 4.8c skattemässigt underskott enligt N3B
SRUKOD7662=P_2S_1_44;   # 4.10 korrigering vid avyttring av näringsfastighet/-bostadsrätt (+)
SRUKOD7762=P_2S_1_45;   # 4.10 korrigering vid avyttring av näringsfastighet/-bostadsrätt (-)
SRUKOD7661=P_2S_1_46;   # 4.9 justering för avskrivning på byggnader m.m. (+)
SRUKOD7761=P_2S_1_47;   # 4.9 justering för avskrivning på byggnader m.m. (-)
SRUKOD7763=P_2S_1_60;   # 4.11 skogs-/substansminskningsavdrag
SRUKOD7663=P_2S_1_61;   # 4.12 återföringar vid avyttring av fastighet
SRUKOD7664=P_2S_1_62;   # 4.13 andra skattemässiga justeringar (+)
SRUKOD7765=P_2S_1_63;   # 4.13 andra skattemässiga justeringar (-)
SRUKOD7766=P_2S_1_64;   # 4.14a outnyttjat underskott från föregående år
SRUKOD7666=P_2S_1_65;   # 4.14b reduktion av underskott, beloppsspärr, ackord, konkurs
SRUKOD7667=P_2S_1_68;   # 4.14c reduktion av underskott, koncernbidrags-/fusionsspärr: free number (68)
SRUKOD7670=P_2S_1_66;   # 4.15 överskott
SRUKOD7770=P_2S_1_67;   # 4.16 underskott
SRUKOD8040=P_2S_1_130;  # uppdragstagare har biträtt: ja
SRUKOD8041=P_2S_1_131;  # uppdragstagare har biträtt: nej
SRUKOD8044=P_2S_1_132;  # årsredovisningen reviderad: ja
SRUKOD8045=P_2S_1_133;  # årsredovisningen reviderad: nej
TXT

# FRI (form 386), Fritextbrev: Format writes code 99 as its free text (at most 4000 characters).
# No code names the page's text box. Export only (SRUParser maps no FRI).
sru FRI <<'TXT'
SRUKOD99=P_FRI_1_10;      # övriga upplysningar (fritext): free number
TXT

# Forms whose boxes no code or comment names beyond ExceptionHandler's pairs: each pair's code
# goes to the box it is dropped against the other of (a code is not written when its partner box
# has a value, as 7450/7550 with R2's 55/56). T1: SumAll splits 9-14 into 15 (+) / 23 (-) and the
# result after the fee into 22 (+) / 33 (-).
sru T1 <<'TXT'
SRUKOD2103=P_T1_1_15;     # överskott (box 15; not written when 23 has a value)
SRUKOD2104=P_T1_1_23;     # underskott (box 23)
SRUKOD2118=P_T1_1_22;     # överskott efter egenavgift (box 22)
SRUKOD2119=P_T1_1_33;     # underskott efter egenavgift (box 33)
TXT

# T2 (hobbyverksamhet): SumAll splits 11 - 16..19 into 20 (+) / 21 (-), and the result after the
# fee 27 into 28 (+, to 1.6) / 35 (-, to 2.3).
sru T2 <<'TXT'
SRUKOD2204=P_T2_1_20;     # överskott (box 20; not written when 21 has a value)
SRUKOD2205=P_T2_1_21;     # underskott (box 21)
SRUKOD2235=P_T2_1_28;     # överskott efter egenavgifter (box 28)
SRUKOD2236=P_T2_1_35;     # underskott efter egenavgifter (box 35)
TXT

# K5 (form 180): the ja/nej pair 27/28 (ToggleCheckBoxStatusX).
sru_p4 K5 <<'TXT'
SRUKOD3611=P_K5_1_28;     # not written when 27 is marked
SRUKOD3612=P_K5_1_27;     # not written when 28 is marked
TXT

# K6 (form 195): the ja/nej pair 52/53.
sru_p4 K6 <<'TXT'
SRUKOD3711=P_K6_1_52;     # not written when 53 is marked
SRUKOD3712=P_K6_1_53;     # not written when 52 is marked
TXT

# K2 (form 240): the ja/nej pair 53/54.
sru_p4 K2 <<'TXT'
SRUKOD3860=P_K2_1_53;     # not written when 54 is marked
SRUKOD3861=P_K2_1_54;     # not written when 53 is marked
TXT

# K7 (form 115): the pair 55/56 and the amounts 22/63.
sru_p4 K7 <<'TXT'
SRUKOD4102=P_K7_1_55;     # not written when 56 is marked
SRUKOD4103=P_K7_1_56;     # not written when 55 is marked
SRUKOD4123=P_K7_1_22;     # not written when 63 has a value
SRUKOD4124=P_K7_1_63;     # not written when 22 has a value
TXT

# K8 (form 245): the pair 22/23 and the amounts 45/48.
sru_p4 K8 <<'TXT'
SRUKOD4003=P_K8_1_22;     # not written when 23 is marked
SRUKOD4004=P_K8_1_23;     # not written when 22 is marked
SRUKOD4024=P_K8_1_48;     # not written when 45 has a value
SRUKOD4025=P_K8_1_45;     # not written when 48 has a value
TXT

# K12 (form 206): the amounts 28/29.
sru K12 <<'TXT'
SRUKOD5114=P_K12_1_28;    # not written when 29 has a value
SRUKOD5115=P_K12_1_29;    # not written when 28 has a value
TXT

# ---- Resources/Other/postnr.pg1 and Resources/Textfiles/Conversions/*.pg1 ----
# postnr.pg1: "<postcode>;<town>" a line, read by CoreCommonTypes.Date.GetPostAdress (MedieLevSRU,
# ByraUppgifter, P_FTGSBASUPPG_1, P_ANVANDARINFO_1). National data: a few real postcodes only.
# Conversions/<name>.pg1: the conversion scripts ConversionManager.Conversion reads, one for each
# HandleConversion call in WinSkattConversionManager. The first non-empty line names the type; no
# code names a field that moves in them, so each converts all (every old value is copied).
pg1 src/Resources/Other/postnr.pg1 <<'TXT'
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
pg1 "src/Resources/Textfiles/Conversions/$conversion.pg1" <<'TXT'
CONVERTALL
TXT
done
