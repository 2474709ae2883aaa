#!/bin/bash
# Builds and starts the site on a fresh database made from e_shop.sql, checks its jobs through HTTP,
# stops it again and prints "N passed, N failed"; exits non-zero on any failure.
cd "$(dirname "$0")/.."
rm -f src/App_Data/e_shop.db
setsid ./start > /tmp/laptopDeals.log 2>&1 &
trap "kill -- -$!" EXIT
u=http://127.0.0.1:8080 jar=$(mktemp) pass=0 fail=0
for i in $(seq 120); do curl -sf $u/ > /dev/null && break; sleep 1; done

check() { # what, text the page must hold, curl arguments
  if curl -sL -b $jar -c $jar "${@:3}" | grep -q -- "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi
}

check "home lists the seeded categories" "Apple.*HP.*Dell.*Sony.*Acer.*Toshiba" $u/
check "an action that throws shows the Error view" "something went wrong" $u/Product/EditProducts/999

echo "$pass passed, $fail failed"
[ $fail = 0 ]
