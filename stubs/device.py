#!/usr/bin/env python3
# Stand-in for the odometry device (not the real one). A TCP server, one connection at a time,
# that prints each command it gets (commands end in CR). "start": sends the lines of DATAFILE,
# about one every 100 ms, each ending in LF then CR; "stopt": stops sending; "reset": stops and
# goes back to the first line. Usage: device.py DATAFILE [HOST] [PORT]
import socket
import sys

lines = open(sys.argv[1]).read().splitlines()
host = sys.argv[2] if len(sys.argv) > 2 else "127.0.0.1"
port = int(sys.argv[3]) if len(sys.argv) > 3 else 9876
server = socket.create_server((host, port))
while True:
    conn, _ = server.accept()
    conn.settimeout(0.1)
    sending, index, buffer = False, 0, b""
    try:
        while True:
            try:
                data = conn.recv(256)
                if not data:
                    break
                buffer += data
            except socket.timeout:
                if sending and index < len(lines):
                    conn.sendall((lines[index] + "\n\r").encode("ascii"))
                    index += 1
            while b"\r" in buffer:
                command, buffer = buffer.split(b"\r", 1)
                command = command.decode("ascii", "replace")
                print(command, flush=True)
                if command == "start":
                    sending = True
                elif command == "stopt":
                    sending = False
                elif command == "reset":
                    sending, index = False, 0
    except OSError:
        pass
    conn.close()
