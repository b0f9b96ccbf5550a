' Ends the running MediaPortal and starts it again from this folder.
Set shell = CreateObject("WScript.Shell")
folder = CreateObject("Scripting.FileSystemObject").GetParentFolderName(WScript.ScriptFullName)
shell.Run "taskkill /IM MediaPortal.exe /F", 0, True
WScript.Sleep 2000
shell.CurrentDirectory = folder
shell.Run """" & folder & "\MediaPortal.exe"""
