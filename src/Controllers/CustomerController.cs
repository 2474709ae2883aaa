/*
 * Shows and edits the logged-in customer's own profile, and ends the session. Each lookup also
 * requires the row's username to equal Session["username"], so an id belonging to another user
 * finds nothing and First throws.
 */
using laptopDeals.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace laptopDeals.Controllers
{
    public class CustomerController : Controller
    {
        e_shopDataContext ctx = new e_shopDataContext();
        // GET: Customer
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult customer(user u)
        {
            // u is bound from the Id route value that Home.Authentication passes on a customer
            // login.
            var first = (from a in ctx.users where (a.Id == u.Id && a.username == (string)Session["username"]) select a).First();
            return View(first);
        }
        [HttpGet]
        public ActionResult CustomerProfile()
        {
            var data = (from v  in ctx.users where (v.role == "customer" && v.username == (string)Session["username"]) select v).First();
            return View(data);
           
        }
        public ActionResult EditCustomerProfile(int id)
        {
            var getInfo = (from x in ctx.users where (x.Id == id && x.username == (string)Session["username"]) select x).First();
            return View(getInfo);
        }
        [HttpPost]
        public ActionResult SaveProfile(user b)
        {
            // Username is not copied, so it stays equal to the session value these lookups match
            // on.
            var data = (from c in ctx.users where c.Id == b.Id && c.username == (string)Session["username"] select c).First();
            data.password = b.password;
            data.email_address = b.email_address;
            data.phone_no = b.phone_no;
            ctx.SubmitChanges();
            return RedirectToAction("CustomerProfile");
        }

        public ActionResult logout()
        {
            // Clearing both keys makes the admin guards and the cart checks treat later requests
            // as logged out.
            Session["username"] = null;
            Session["role"] = null;
            return RedirectToAction("login", "home"); 
        }
    }
}
