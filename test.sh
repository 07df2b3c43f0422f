#!/bin/bash
# Builds and starts the site (run.sh), loads test rows, checks the page's answers over HTTP, then stops the host.
cd "$(dirname "$0")"
./run.sh || exit 1
mariadb reco -e "DELETE FROM tblRecommendations; INSERT INTO tblRecommendations VALUES
    (1, 22, 'EQ', 'INTRADAY', 'Buy A', '2026-01-01 10:00'), (1, 22, 'DER', 'POSITIONAL', 'Sell A', '2026-01-02 10:00'),
    (1, 22, 'EQ', 'INTRADAY*PREMIUMRECO', 'Hold A', '2026-01-03 10:00'), (2, 33, 'EQ', 'INTRADAY', 'Buy B', '2026-01-04 10:00')"
rm -f web/Logs/2*.log
intPassed=0
intFailed=0
# ok NAME: counts the outcome of the command run just before
ok()
{
    if [ $? = 0 ]
    then
        intPassed=$((intPassed + 1))
    else
        intFailed=$((intFailed + 1))
        echo "FAIL $1"
    fi
}
# check NAME QUERY EXPECTED: the answer, each row's date (culture-bound) left out, equals EXPECTED
check()
{
    local strAnswer
    strAnswer=$(curl -s "http://127.0.0.1:8080/RecoHistoryDiet.aspx?$2" | tr '$' '\n' | cut -d'|' -f1-4,6 | paste -sd'$')
    [ "$strAnswer" = "$3" ]
    ok "$1: got [$strAnswer], want [$3]"
}
# pack QUERY: the param value a client sends (zlib, Base64, URL-encoded)
pack()
{
    python3 -c "import zlib, base64, urllib.parse, sys; print(urllib.parse.quote(base64.b64encode(zlib.compress(sys.argv[1].encode())), safe=''))" "$1"
}
strSecret=$(sed -n 's/.*"SessionKey" value="\([^"]*\)".*/\1/p' web/Web.config)
strKey=$(printf '7|3|0' | openssl dgst -sha256 -hmac "$strSecret" | awk '{ print toupper($NF) }')
strAuth="UserId=7&GroupId=3&SessionId=$strKey"
strRows='1|22|DER|Sell A|POSITIONAL$1|22|EQ|Buy A|INTRADAY'
strTagged='1|22|EQ|Buy A|INTRADAY'
check "plain query" "SegmentID=1&Token=22&$strAuth" "$strRows"
check "categories, any scrip" "Categories=DER&$strAuth" '1|22|DER|Sell A|POSITIONAL'
check "reco tags" "SegmentID=1&Token=22&Categories=EQ,DER&RecoTags=INTRADAY&$strAuth" "$strTagged"
check "no records" "SegmentID=9&Token=22&$strAuth" 'No records found'
check "empty segment" "SegmentID=&Token=22&$strAuth" ''
grep -q 'GetRecommendation|System.FormatException' web/Logs/2*.log
ok "empty segment logged"
check "param" "param=$(pack "SegmentID=1&Token=22&Categories=EQ,DER&RecoTags=INTRADAY&$strAuth")" "$strTagged"
check "param without reco tags" "param=$(pack "SegmentID=1&Token=22&$strAuth")" "$strRows"
grep -q 'RecoTags key is not passed' web/Logs/2*.log
ok "missing reco tags logged"
check "wrong key" "SegmentID=1&Token=22&UserId=7&GroupId=3&SessionId=WRONG" 'Key passed is incorrect or blank'
check "no key" "SegmentID=1&Token=22&UserId=7&GroupId=3" 'Key passed is incorrect or blank'
./run.sh stop
echo "$intPassed passed, $intFailed failed"
[ $intFailed = 0 ]
