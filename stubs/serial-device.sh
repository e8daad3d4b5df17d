#!/bin/bash
# Stand-in for the robot's controller board at the other end of the serial line (a device, not rebuilt).
# Runs the command given beside a pseudo-terminal listed as the only port, /dev/ttyRobot0, keeps
# every byte written to it in /tmp/ttyRobot0.in, and exits with the command's status.
[ "$ROBOT_NS" ] || ROBOT_NS=1 exec unshare -m "$0" "$@"
mount -t tmpfs none /sys/class/tty && mkdir -p /sys/class/tty/ttyRobot0/device/tty || exit
socat -u pty,raw,echo=0,link=/dev/ttyRobot0 CREATE:/tmp/ttyRobot0.in &
until [ -e /dev/ttyRobot0 ]; do sleep .1; done
"$@"
s=$?
kill $!
exit $s
