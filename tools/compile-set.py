#!/usr/bin/env python3
"""Runs ../shared/tools/compile-set.py on GameMain, holding new files whose dependencies are not in yet.

    python3 tools/compile-set.py [--keep]

New code (files not in the first commit) that cannot compile yet, because a first-commit file it
uses is still in Pending.props, goes into GameMain/Waiting.props, so that the rest still builds.
Every run starts with Waiting.props empty, so a waiting file comes back as soon as it compiles.
Test files that do not compile yet wait in tests/Waiting.props the same way.
"""
import os, re, subprocess, sys

top = subprocess.run(['git', 'rev-parse', '--show-toplevel'], capture_output=True, text=True).stdout.strip()
proj = os.path.join(top, 'GameMain', 'GameMain.csproj')
waiting_path = os.path.join(top, 'GameMain', 'Waiting.props')
tool = os.path.join(top, '..', 'shared', 'tools', 'compile-set.py')
ERR = re.compile(r'^\s*(\S.*?\.cs)\(\d+,\d+\): error')


def write(waiting):
    with open(waiting_path, 'w') as f:
        f.write('<Project>\n  <!-- New files waiting for a pending first-commit file; written by tools/compile-set.py. -->\n  <ItemGroup>\n')
        for p in sorted(waiting):
            f.write('    <Compile Remove="%s" />\n' % os.path.relpath(p, os.path.dirname(proj)))
        f.write('  </ItemGroup>\n</Project>\n')


waiting = set()
write(waiting)
keep = '--keep' in sys.argv
for n in range(40):
    r = subprocess.run([sys.executable, tool, proj] + (['--keep'] if keep else []), capture_output=True, text=True)
    keep = True
    if 'errors in files that are not first-commit files' not in r.stdout:
        print(r.stdout[-6000:])
        break
    new = set(os.path.normpath(m.group(1)) for m in map(ERR.match, r.stdout.splitlines()) if m)
    if not new - waiting:
        print(r.stdout[-6000:])
        sys.exit(1)
    waiting |= new
    write(waiting)
    print('waiting: %d new files' % len(waiting), flush=True)
for p in sorted(waiting):
    print('  waiting: ' + os.path.relpath(p, top))
# Test files that use what is not in the build yet wait the same way, in tests/Waiting.props.
tests = os.path.join(top, 'tests', 'Tests.csproj')
twaiting = set()
proj, waiting_path = tests, os.path.join(top, 'tests', 'Waiting.props')
for n in range(20):
    write(twaiting)
    b = subprocess.run(['dotnet', 'build', tests, '-v', 'q', '-nologo', '-clp:NoSummary'], capture_output=True, text=True)
    bad = set(os.path.normpath(m.group(1)) for m in map(ERR.match, b.stdout.splitlines()) if m)
    bad = set(p for p in bad if p.startswith(os.path.join(top, 'tests')))
    if not bad - twaiting:
        break
    twaiting |= bad
for p in sorted(twaiting):
    print('  test waiting: ' + os.path.relpath(p, top))
sys.exit(r.returncode)
