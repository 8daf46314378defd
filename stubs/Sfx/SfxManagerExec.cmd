#!/bin/sh
# SfxManagerExec.cmd - stand-in for the detailing program's SfxManagerExec.cmd.
# - At Revit start-up (App.InitSkeltonExec) it is started with "-N skton -NODLG -Revit",
#   SFX_HOME set to this folder and <home>/tool as working directory: it does no work,
#   names its arguments and succeeds.
# - Otherwise it is started with "... -NoBOOT <flag> <ini>", <ini> being the link settings file
#   ([Setting] CmdArg1..9) that the add-in wrote; CmdArg9 holds the current master, which must
#   be one of the lines of master.lst in this folder, those starting with # left out (else exit code 2).
#   -REVSET / -REVCHK (master step, SteelCommandBase.SkeltonMasterExec): choose a master or
#     check the current one. For -REVSET the person's choice is read from the environment
#     variable SFX_MASTER (unset: keep the current master) and written back to CmdArg9.
#   -AUTO / -NORMAL / -REVBASE / -REVPZ (detail step, SteelDetail): reads the link file the
#     add-in exported (CmdArg1) and writes the link file the add-in imports (CmdArg2): the
#     members it was handed, with the ends of each column (bottom_edge_/top_edge_ from its
#     nodes); for -AUTO, -NORMAL and -REVBASE a conventional base plate under each column
#     section, 200 mm wider than the column; for -REVPZ a panel zone at the head of each column
#     (id_pz; pz_pos: the height of its lowest diaphragm), 600 high, with a through diaphragm
#     (a plate made as a family, kind 0) at its top and bottom (plate positions: each diaphragm's
#     place and the zone's centre above the lowest one, lowest first) and a box drum between them.
#   -REVCOMSPEC_2 (panel-zone common spec, InputShiguchiArrangement.ComChk): checks that the
#     command file it was handed (CmdArg1) is there (else exit code 2) and succeeds.
#   Any other flag ends with exit code 3.
echo "SfxManagerExec.cmd (stand-in): arguments: $*"
flag=""
for arg in "$@"; do
    case "$arg" in
        -N|skton|-NODLG|-Revit|-NoBOOT) ;;
        -*) flag="$arg" ;;
    esac
    ini="$arg"
done
[ -z "$flag" ] && exit 0

home="${SFX_HOME:-$(dirname "$0")}"
[ -f "$ini" ] || { echo "設定ファイルがありません: $ini" >&2; exit 2; }
setting() { grep "^$1=" "$ini" | head -n 1 | cut -d= -f2- | tr -d '\r'; }
current=$(setting CmdArg9)
master="$current"
if [ "$flag" = "-REVSET" ] && [ -n "$SFX_MASTER" ]; then
    master="$SFX_MASTER"
fi
if ! tr -d '\r' < "$home/master.lst" | grep -v '^#' | grep -qx -- "$master"; then
    echo "マスター[$master]がありません。" >&2
    exit 2
fi
echo "master: $master"

case "$flag" in
    -REVSET)
        sed -i "s/^CmdArg9=.*/CmdArg9=$master\r/" "$ini" ;;
    -REVCHK) ;;
    -REVCOMSPEC_2)
        cmdfile=$(setting CmdArg1)
        [ -f "$cmdfile" ] || { echo "コマンドファイルがありません: $cmdfile" >&2; exit 2; }
        echo "common spec: $cmdfile" ;;
    -AUTO|-NORMAL|-REVBASE|-REVPZ)
        src=$(setting CmdArg1)
        dst=$(setting CmdArg2)
        [ -f "$src" ] || { echo "連携ファイルがありません: $src" >&2; exit 2; }
        awk -v flag="$flag" '
            function attr(name,    s) {
                if (!match($0, " " name "=\"[^\"]*\"")) return ""
                s = substr($0, RSTART + length(name) + 3, RLENGTH - length(name) - 4)
                return s
            }
            function prop(obj, id, key, value) {
                printf "  <CCalStbExtPropertyCLI identifier=\"%s\" object_name=\"%s\" id_object=\"%s\" key=\"%s\" value=\"%s\" />\n", ident, obj, id, key, value
            }
            function point(id, key, node, ofs) {
                prop("StbColumn", id, key "X", X[node] + attr("offset_" ofs "_X"))
                prop("StbColumn", id, key "Y", Y[node] + attr("offset_" ofs "_Y"))
                prop("StbColumn", id, key "Z", Z[node] + attr("offset_" ofs "_Z"))
            }
            /<StbNode / { X[attr("id")] = attr("X"); Y[attr("id")] = attr("Y"); Z[attr("id")] = attr("Z") }
            /<StbColumn / { cols[++ncol] = $0 }
            /<CCalStbExtPropertyCLI / && ident == "" { ident = attr("identifier") }
            /<StbSecColumn_S[ >]/ { width = 0 }
            /<StbSecSteelColumn_S_/ { shape = attr("shape"); sub(/^[^-]*-/, "", shape); split(shape, dims, "x"); width = dims[1] + 200 }
            /<\/StbSecColumn_S>/ && flag != "-REVPZ" && width > 0 {
                printf "        <StbSecBaseConventional_S><StbSecBaseConventional_S_Plate B_X=\"%d\" B_Y=\"%d\" t=\"40\" strength=\"SN490B\" /></StbSecBaseConventional_S>\n", width, width
            }
            /<\/StbMembers>/ && flag == "-REVPZ" {
                # a panel zone 600 high under each column head, with a through diaphragm at its top and bottom
                print "      <CCalStbPanelzsCLI>"
                for (i = 1; i <= ncol; i++) printf "        <CCalStbPanelzCLI Id=\"%d\" Kind=\"0\" Width=\"400\" Height=\"400\" Length=\"600\" Thick=\"25\" R=\"75\" Strength=\"SN490C\" IdPlatePos=\"%d\" IdPlatePosNum=\"2\" />\n", i, 2 * i - 1
                print "      </CCalStbPanelzsCLI>"
                print "      <CCalStbPlatesCLI><CCalStbPlateCLI Id=\"1\" Kind=\"0\" Tick=\"25\" Width=\"450\" Height=\"450\" Strength=\"SN490C\" /></CCalStbPlatesCLI>"
                print "      <CCalStbPlatePosesCLI>"
                for (i = 1; i <= ncol; i++) {
                    $0 = cols[i]
                    top = attr("id_node_top")
                    for (k = 0; k < 2; k++) printf "        <CCalStbPlatePosCLI Id=\"%d\" IdPl=\"1\" Kind=\"0\" PosX=\"0\" PosY=\"0\" PosZ=\"%d\" VecX=\"0\" VecY=\"0\" VecZ=\"1\" YVecX=\"0\" YVecY=\"0\" YVecZ=\"%d\" />\n", 2 * i - 1 + k, 600 * k, 600 * k
                }
                print "      </CCalStbPlatePosesCLI>"
                $0 = "    </StbMembers>"
            }
            /<\/ST_BRIDGE>/ {
                for (i = 1; i <= ncol; i++) {
                    $0 = cols[i]
                    point(attr("id"), "bottom_edge_", attr("id_node_bottom"), "bottom")
                    point(attr("id"), "top_edge_", attr("id_node_top"), "top")
                    if (flag == "-REVPZ") { prop("StbColumn", attr("id"), "id_pz", i); prop("StbColumn", attr("id"), "pz_pos", Z[attr("id_node_top")] - 600) }
                }
                $0 = "</ST_BRIDGE>"
            }
            { print }
        ' "$src" > "$dst" || exit 2
        echo "link file: $dst" ;;
    *)
        echo "処理フラグ[$flag]に対応していません。" >&2
        exit 3 ;;
esac
exit 0
