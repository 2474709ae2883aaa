/*
 * Handles the public pages, sign-up, login, browsing, search and the cart. Login stores the role
 * in Session, and for customers also the username. The cart actions and CustomerController read
 * that username to find the customer row. Each action opens its own context.
 */
using laptopDeals.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace laptopDeals.Controllers
{
    public class HomeController : Controller
    {
        // GET: Home
        public ActionResult Index()
        {
            e_shopDataContext ctx = new e_shopDataContext();
            var categories = ctx.Categories.ToList();
            return View(categories);
        }

        public ActionResult login()
        {
            return View();
        }
        public ActionResult signUp()
        {
            return View();
        }

        public ActionResult about()
        {
            return View();
        }

        public ActionResult Apple()
        {
            return View();
        }
        public ActionResult HP()
        {
            return View();
        }
        public ActionResult Dell()
        {
            return View();
        }
        public ActionResult Sony()
        {
            return View();
        }
        public ActionResult Acer()
        {
            return View();
        }
        public ActionResult Toshiba()
        {
            return View();
        }
        /// <summary>
        /// Values come from the raw form fields name, pass, email and phn; the bound u is not used,
        /// and every sign-up gets the customer role.
        /// </summary>
        public ActionResult Register(user u)
        {
            string name = Request["name"];
            string password= Request["pass"];
            string email = Request["email"];
            string phone = Request["phn"];
            string role = "customer";

            user use = new user();
            use.username = name;
            use.password = password;
            use.email_address = email;
            use.phone_no= phone;
            use.role = role;

            e_shopDataContext ctx = new e_shopDataContext();
            ctx.users.InsertOnSubmit(use);
            ctx.SubmitChanges();
            return RedirectToAction("login");
        }

        public ActionResult Authentication(string name, string pass)
        {
            
            e_shopDataContext ctx = new e_shopDataContext();
            // Loads every user and compares in memory; the first row matching both username and
            // password wins.
            var all = ctx.users.ToList();
            foreach(var item in all)
            {
                if(item.username==name)
                {
                    if (item.password == pass)
                    {
                        Session["role"] = item.role;
                        // Admins get only the role set, not the username, so the cart actions send
                        // them to login.
                        if (item.role == "Admin")
                        {
                            return RedirectToAction("Admin","Admin");
                        }
                        else
                        {
                            Session["username"] = name;                           
                            // Id travels as a route value and binds into the user parameter of
                            // Customer.customer.
                            return RedirectToAction("customer", "Customer", new { Id = item.Id });
                        }
                    }
                 }
            }
            // Reached when no user matches both values.
            return RedirectToAction("login");
        }
        
        public ActionResult DynamicProducts(string n)
        {
            e_shopDataContext ctx = new e_shopDataContext();
            // Keeps only products whose category text equals n exactly.
            var products = ctx.Products.Where(a => a.category.Equals(n)).ToList();
            return View(products);

        }

        public ActionResult Details(int id) {

            e_shopDataContext ctx = new e_shopDataContext();
            Product p;
            try
            {
                // First throws when no product has this id; the catch then renders the view with
                // no model.
                p = (from a in ctx.Products where a.pid == id select a).First();                
                return View(p);
            }
            catch (Exception)
            {
            }
            return View();

        }

        [HttpPost]
        public ActionResult AddCart(int pid) {
            
            e_shopDataContext ctx = new e_shopDataContext();
            // The product is looked up before the login check, so an unknown pid throws even for a
            // visitor.
            var product = (from item in ctx.Products where item.pid == pid select item).First();
            order order = new order();
            if (Session["username"] == null) { return RedirectToAction("login"); }
            var userName = Session["username"].ToString();
            var customer = (from u in ctx.users where u.username.Equals(userName) select u).First();
            order.cid = customer.Id;
            order.pid = product.pid;
            // price is stored as text and must parse as an integer, e.g. qty 2 with price "450"
            // gives total 900; non-numeric input throws.
            order.quantity = int.Parse(Request["qty"]);
            order.total = order.quantity * int.Parse(product.price);            
            ctx.orders.InsertOnSubmit(order);
            ctx.SubmitChanges();
            // The order's properties become route values, which CartShow binds back into a new
            // order object.
            return RedirectToAction("CartShow", order);
        }

        public ActionResult CartShow(order o) {            
            return View(o);
        }
        public ActionResult BuyNow()
        {
           return View();
        }
        
        public ActionResult CartDetail()
        {
            e_shopDataContext ctx = new e_shopDataContext();
            if (Session["username"] == null) { return RedirectToAction("login"); }
            var userName = Session["username"].ToString();
            var customer = (from u in ctx.users where u.username.Equals(userName) select u).First();           
            // Lists every order row whose cid is this customer's Id.
            var orders = ctx.orders.Where(x => x.cid == customer.Id).ToList();
            return View(orders);
        }

        public ActionResult Search1() {
            e_shopDataContext ctx = new e_shopDataContext();
            string search = Request["search1"];
            // Contains becomes a substring match on the product name; results render with the
            // Search view.
            var products = ctx.Products.Where(x => x.name.Contains(search)).ToList();
            return View("Search", products);
            
        }
        public ActionResult Search(){return View();}
        public ActionResult ShowProducts(string c){
            e_shopDataContext ctx = new e_shopDataContext();
            // Left as an unexecuted query; it runs when the view enumerates it.
            var products = ctx.Products.Where(n => n.category == c);
            return View(products);
        }
    }

}
