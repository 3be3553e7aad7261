#!/bin/sh
# Stand-in for the CaldaLio installer that the update server hands out.
echo "CaldaLio setup: would install version 9.9.9.9 now."
exit 0
