#!/usr/bin/env python3
"""Stand-in for one USB motor, started by stubs/motors: not a motor, only its serial port.

Opens a pseudo-terminal in raw mode, links its port side at the name it is given
(/dev/ttyUSB0) and prints one line for each frame written to it: the port, the raw bytes,
the command ID, the command's name and its payload, laid out as SolreraMotor_USB frames them
(opcode, 2-byte big-endian ID, big-endian payload, 2 trailing bytes). The lines are also
appended to the file named by MOTORS_LOG, where it is set. It answers nothing.
"""
import datetime
import os
import pty
import struct
import sys
import tty

# opcode: (command, payload in struct's codes), every command of SolreraMotor_USB.cs
COMMANDS = {
    0x46: ("readDeviceName", ""),
    0x51: ("Enable", ""),
    0x50: ("Disable", ""),
    0x58: ("Speed", "f"),
    0x60: ("RunForward", ""),
    0x61: ("RunReverse", ""),
    0x66: ("MoveToPosition", "f"),
    0x68: ("MoveByDistance", "f"),
    0x6C: ("Free", ""),
    0x6D: ("Stop", ""),
    0x92: ("wait", "I"),
    0xE0: ("Led", "BBBB"),
    0xAD: ("EraseMotion", "H"),
    0xAE: ("EraseAllMotion", ""),
    0xAA: ("PrepareTeachingMotion", "HI"),
    0xAB: ("StartTeachingMotionFromPrep", ""),
    0xAC: ("StopTeachingMotion", ""),
    0x85: ("StartPlaybackMotion", "HIB"),
    0x86: ("PreparePlaybackMotion", "HIB"),
    0x87: ("StartPlaybackMotionFromPrep", ""),
    0x88: ("StopPlaybackMotion", ""),
    0xA3: ("EraseTaskset", "H"),
    0xA4: ("EraseAllTasksets", ""),
    0x16: ("TeachingInterval", "I"),
    0x17: ("PlaybackInterval", "I"),
    0xF0: ("Reboot", ""),
    0xF3: ("EnableCheckSum", "B"),
}


def report(port, frame, text):
    time = datetime.datetime.now().strftime("%H:%M:%S.%f")[:-3]
    line = "%s: %s | %s | %s" % (port, frame.hex(" ").upper(), text, time)
    sys.stdout.write(line + "\n")
    sys.stdout.flush()
    if os.environ.get("MOTORS_LOG"):
        with open(os.environ["MOTORS_LOG"], "a") as log:
            log.write(line + "\n")


def main(port):
    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(port):
        os.remove(port)
    os.symlink(os.ttyname(slave), port)
    received = b""
    while True:
        received += os.read(master, 256)
        while received:
            if received[0] not in COMMANDS:
                report(port, received, "unknown opcode, skipped")
                received = b""
                break
            name, layout = COMMANDS[received[0]]
            size = 3 + struct.calcsize(">" + layout) + 2
            if len(received) < size:
                break
            frame, received = received[:size], received[size:]
            (command_id,) = struct.unpack(">H", frame[1:3])
            values = struct.unpack(">" + layout, frame[3:-2])
            payload = " ".join("%.4f" % v if isinstance(v, float) else str(v) for v in values)
            report(port, frame, ("id %d %s %s" % (command_id, name, payload)).rstrip())


if __name__ == "__main__":
    main(sys.argv[1])
