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
  if curl -sL -b $jar -c $jar "${@:3}" | tr -d "\n" | grep -q -- "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi
}

check "home lists the seeded categories" "Apple.*HP.*Dell.*Sony.*Acer.*Toshiba" $u/
check "an action that throws shows the Error view" "something went wrong" $u/Product/EditProducts/999
to="-o /dev/null -w %{url_effective}"

# shop pages
check "AddCart without login leads to login" "/Home/login" $to -d "pid=1&qty=2" $u/Home/AddCart
check "CartDetail without login leads to login" "/Home/login" $to $u/Home/CartDetail
check "sign up leads to login" "/Home/login" $to -d "name=ann&pass=pw&email=ann@x&phn=555&role=customer" $u/Home/Register
check "a wrong password returns to login" "/Home/login" $to -d "name=ann&pass=bad" $u/Home/Authentication
check "the admin logs in to the admin pages" "/Admin/Admin" $to -d "name=admin&pass=admin" $u/Home/Authentication
check "a customer logs in to the customer page" "/Customer/customer/2" $to -d "name=ann&pass=pw" $u/Home/Authentication
check "a brand page links to its products" "ShowProducts?c=Toshiba" $u/Home/Toshiba
check "a category lists its products" "Details/1\">MacBook Air" "$u/Home/DynamicProducts?n=Apple"
check "a brand lists its products" "Details/1\">MacBook Air" "$u/Home/ShowProducts?c=Apple"
check "details show the product and its cart form" "MacBook Air.*13-inch laptop.*image_P_1.jpg.*name=\"qty\"" $u/Home/Details/1
check "details of an unknown id say not found" "Product not found" $u/Home/Details/999
check "AddCart stores the order with its total" "quantity 2, total 2000" -d "pid=1&qty=2" $u/Home/AddCart
check "CartDetail lists the customer's orders" "total 2000" $u/Home/CartDetail
check "search finds products by name" "MacBook Air" "$u/Home/Search1?search1=Book"

echo "$pass passed, $fail failed"
[ $fail = 0 ]
