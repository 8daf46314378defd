#!/bin/sh
# SfxManagerExec.cmd - stand-in for the detailing program's (すけるTON) SfxManagerExec.cmd,
# which the add-in starts at Revit start-up (App.InitSkeltonExec) with
# "-N skton -NODLG -Revit", SFX_HOME set to this folder and <home>/tool as working
# directory, and waits for. It does no work: it names its arguments and succeeds.
echo "SfxManagerExec.cmd (stand-in): arguments: $*"
exit 0
