#!/usr/bin/env bash
# The project's commands:
#   ./run.sh test    build everything and run the tests
set -euo pipefail
cd "$(dirname "$0")"

case "${1:-}" in
  test)
    dotnet test EvdaTo.slnx
    ;;
  *)
    echo "usage: $0 test" >&2; exit 2 ;;
esac
