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
pg1 "002_FormsInit/src/Resources/XML/Konto SRU/SRU Aktiebolag mfl INK2.pg1" <<'TXT'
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

# ---- NE, NEA and the N-forms ----
# (their tables follow here)

# ---- K-forms, T-forms and the INK1 attachments ----
# (their tables follow here)

# ---- Resources/Other/postnr.pg1 and Resources/Textfiles/Conversions/*.pg1 ----
# postnr.pg1: "<postcode>;<town>" a line, read by CoreCommonTypes.Date.GetPostAdress (MedieLevSRU,
# ByraUppgifter, P_FTGSBASUPPG_1, P_ANVANDARINFO_1). National data: a few real postcodes only.
# Conversions/<name>.pg1: the conversion scripts ConversionManager.Conversion reads, one for each
# HandleConversion call in WinSkattConversionManager. The first non-empty line names the type; no
# code names a field that moves in them, so each converts all (every old value is copied).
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
