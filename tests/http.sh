#!/bin/bash
# Builds and starts the site on a fresh database made from e_shop.sql, checks its jobs through HTTP,
# stops it again and prints "N passed, N failed"; exits non-zero on any failure.
cd "$(dirname "$0")/.."
rm -rf src/App_Data/e_shop.db src/images
setsid ./start > /tmp/laptopDeals.log 2>&1 &
trap "kill -- -$!" EXIT
u=http://127.0.0.1:8080 jar=$(mktemp) pic=$(mktemp) pass=0 fail=0
echo "picture bytes" > $pic
for i in $(seq 120); do curl -sf $u/ > /dev/null && break; sleep 1; done

check() { # what, text the page must hold, curl arguments
  if curl -sL -b $jar -c $jar "${@:3}" | tr -d "\n" | grep -q -- "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi
}

check "home lists the seeded categories" "Apple.*HP.*Dell.*Sony.*Acer.*Toshiba" $u/
to="-o /dev/null -w %{url_effective}"

# shop pages
check "AddCart without login leads to login" "/Home/login" $to -d "pid=1&qty=2" $u/Home/AddCart
check "CartDetail without login leads to login" "/Home/login" $to $u/Home/CartDetail
check "sign up leads to login" "/Home/login" $to -d "name=ann&pass=pw&email=ann@x&phn=555" $u/Home/Register
check "a wrong password returns to login" "/Home/login" $to -d "name=ann&pass=bad" $u/Home/Authentication
check "a customer logs in to the customer page" "/Customer/customer/2" $to -d "name=ann&pass=pw" $u/Home/Authentication
check "a brand page links to its products" "ShowProducts?c=Toshiba" $u/Home/Toshiba
check "a category lists its products" "Details/1\">MacBook Air" "$u/Home/DynamicProducts?n=Apple"
check "a brand lists its products" "Details/1\">MacBook Air" "$u/Home/ShowProducts?c=Apple"
check "details show the product and its cart form" "MacBook Air.*13-inch laptop.*image_P_1.jpg.*name=\"qty\"" $u/Home/Details/1
check "details of an unknown id say not found" "Product not found" $u/Home/Details/999
check "AddCart stores the order with its total" "quantity 2, total 2000" -d "pid=1&qty=2" $u/Home/AddCart
check "CartDetail lists the customer's orders" "total 2000" $u/Home/CartDetail
check "search finds products by name" "MacBook Air" "$u/Home/Search1?search1=Book"

# admin pages
check "a customer cannot save the admin profile" "/Home/login" $to -d "Id=1&username=x&password=x" $u/Admin/Save
check "a customer cannot delete a product" "/Home/login" $to $u/Product/Delete/1
check "the admin logs in to the admin pages" "/Admin/Admin" $to -d "name=admin&pass=admin" $u/Home/Authentication
check "an action that throws shows the Error view" "something went wrong" $u/Product/EditProducts/999
check "the admin profile links to the admin jobs" "admin@laptopdeals.local.*EditProfile/1.*Category.*Laptops.*Add.*AddCategory.*ViewCustomers" $u/Admin/Admin
check "the product menu opens" "ViewCustomers" $u/Product/Index
check "the profile form is filled" 'name="Id" type="hidden" value="1".*value="admin@laptopdeals.local"' $u/Admin/EditProfile/1
check "saving the admin profile shows the new values" "boss@x, 42" -d "Id=1&username=admin&password=admin&email_address=boss@x&phone_no=42" $u/Admin/Save
check "a new category is listed" "Lenovo <img" -F cat=Lenovo -F picture=@$pic $u/Product/AddCat
check "its picture is saved as Category_7.jpg" "picture bytes" $u/images/Category_7.jpg
check "a renamed category is listed" "updated.*ThinkPad <img" -d "cid=7&name=ThinkPad" $u/Product/SaveCategory
check "a deleted category is gone" "deleted.*Toshiba <img src=\"/images/Category_6.jpg\"> <a[^<]*</a> <a[^<]*</a></p>$" $u/Product/DeleteCategory/7
check "a new product is listed" "XPS, 900, Dell" -F name=XPS -F price=900 -F category=Dell -F description=fast -F picture=@$pic $u/Admin/AddProduct
check "its picture is saved as image_P_2.jpg" "picture bytes" $u/images/image_P_2.jpg
check "an edited product is listed" "updated.*XPS 13, 950, Dell" -d "pid=2&name=XPS 13&price=950&category=Dell&description=faster" $u/Product/Save
check "a deleted product is gone" "deleted.*image_P_1.jpg[^<]*<a[^<]*</a> <a[^<]*</a></p>$" $u/Product/Delete/2
curl -s -b $jar -F cat=Asus -F picture=@$pic $u/Product/AddCat > /dev/null
check "a category added after a deletion gets its own picture" "picture bytes" $u/images/Category_8.jpg
curl -s -b $jar -F name=Aspire -F price=500 -F category=Acer -F picture=@$pic $u/Admin/AddProduct > /dev/null
check "a product added after a deletion gets its own picture" "picture bytes" $u/images/image_P_3.jpg
check "customers are listed" "ann, ann@x, 555" $u/Admin/ViewCustomers

# customer pages
curl -s -d "name=eve&pass=pw&email=eve@x&phn=9&role=Admin" $u/Home/Register > /dev/null
check "a sign-up cannot ask for the admin role" "/Customer/customer/3" $to -d "name=eve&pass=pw" $u/Home/Authentication
check "the customer page greets the customer" "Welcome, eve.*EditCustomerProfile/3" $u/Customer/customer/3
check "another customer's page is refused" "something went wrong" $u/Customer/customer/2
check "the customer profile shows the logged-in customer" "eve, eve@x, 9" $u/Customer/CustomerProfile
check "another customer's profile is not saved" "something went wrong" -d "Id=2&password=x&email_address=x&phone_no=x" $u/Customer/SaveProfile
check "a saved profile shows the new values" "eve, new@x, 777" -d "Id=3&password=pw2&email_address=new@x&phone_no=777" $u/Customer/SaveProfile
check "logout leads to login" "/home/login" $to $u/Customer/logout
check "after logout the cart leads to login" "/Home/login" $to $u/Home/CartDetail

echo "$pass passed, $fail failed"
[ $fail = 0 ]
