#!/bin/sh
# SfxManagerExec.cmd - stand-in for the detailing program's SfxManagerExec.cmd.
# - At Revit start-up (App.InitSkeltonExec) it is started with "-N skton -NODLG -Revit",
#   SFX_HOME set to this folder and <home>/tool as working directory: it does no work,
#   names its arguments and succeeds.
# - For the master step (SteelCommandBase.SkeltonMasterExec) it is started with
#   "... -REVSET <ini>" (choose a master) or "... -REVCHK <ini>" (check the current one),
#   <ini> being the link settings file whose [Setting] CmdArg9 holds the current master.
#   The masters are the lines of master.lst in this folder. For -REVSET the person's choice
#   is read from the environment variable SFX_MASTER (unset: keep the current master); the
#   chosen master is written back to CmdArg9. An unknown master ends with exit code 2.
echo "SfxManagerExec.cmd (stand-in): arguments: $*"
mode=""
for arg in "$@"; do
    case "$arg" in
        -REVSET|-REVCHK) mode="$arg" ;;
    esac
    ini="$arg"
done
[ -z "$mode" ] && exit 0

home="${SFX_HOME:-$(dirname "$0")}"
[ -f "$ini" ] || { echo "設定ファイルがありません: $ini" >&2; exit 2; }
current=$(grep '^CmdArg9=' "$ini" | head -n 1 | cut -d= -f2- | tr -d '\r')
master="$current"
if [ "$mode" = "-REVSET" ] && [ -n "$SFX_MASTER" ]; then
    master="$SFX_MASTER"
fi
if ! tr -d '\r' < "$home/master.lst" | grep -qx -- "$master"; then
    echo "マスター[$master]がありません。" >&2
    exit 2
fi
if [ "$mode" = "-REVSET" ]; then
    sed -i "s/^CmdArg9=.*/CmdArg9=$master\r/" "$ini"
fi
echo "master: $master"
exit 0
