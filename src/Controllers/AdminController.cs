/*
 * Serves the admin pages: the admin profile, category and product lists, the customer list, and
 * product creation with image upload. Data comes from a LINQ to SQL context held in a field.
 * OnAuthorization runs before every action and turns away any session whose role is not "Admin",
 * so the actions assume an admin is logged in. Reads use First, which throws when no row matches.
 * Writes load the row, copy fields onto it, then call SubmitChanges.
 */
using laptopDeals.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace laptopDeals.Controllers
{
    public class AdminController : Controller
    {
        e_shopDataContext ctx = new e_shopDataContext();
        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            // Setting Result cancels the action and redirects instead; a missing role reads as
            // null and also redirects.
            if ((string)Session["role"] != "Admin") filterContext.Result = RedirectToAction("login", "Home");
        }
        // GET: Admin
        public ActionResult Index()
        {
            return View();
        }

        // admin profile

        public ActionResult Admin()
        {
            // Always shows the user with Id 1, whoever is logged in, and throws if that row is
            // absent.
            var getAdminInfo = ctx.users.First(v => v.Id == 1);
            return View(getAdminInfo);
        }

        public ActionResult Category()
        {
            var getCategory = ctx.Categories.ToList();
            return View(getCategory);


        }

        public ActionResult EditProfile(int id)
        {
            var updateAdmin = ctx.users.First(x => x.Id == id);
            return View(updateAdmin);
        }

        public ActionResult Laptops()
        {
            var getLaptops = ctx.Products.ToList();
            return View(getLaptops);
        }

        [HttpPost]
        public ActionResult Save(user b)
        {
            // The role column is left unchanged; only these four fields are copied from the form.
            var data = (from c in ctx.users where c.Id == b.Id select c).First();
            data.username = b.username;
            data.password = b.password;
            data.email_address = b.email_address;
            data.phone_no = b.phone_no;
            ctx.SubmitChanges();
            return RedirectToAction("Admin");
        }

        public ActionResult Add()
        {            
            var categories = from n in ctx.Categories select n;
            return View(categories);
        }
        [HttpPost]
        public ActionResult AddProduct() {      
            string name = Request["name"];
            string price = Request["price"];
            string cat = Request["category"];
            string des = Request["description"];
            Product p = new Product();
            p.name = name;
            p.price = price;
            p.category = cat;
            p.description = des;
            ctx.Products.InsertOnSubmit(p);
            ctx.SubmitChanges();

            // pid is read after SubmitChanges so the value assigned on insert names the image,
            // e.g. pid 7 gives ~/images/image_P_7.jpg.
            int id = p.pid;
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var pic = Request.Files[i];
                // Every upload in one request gets the same file name, so with several files the
                // last one saved is the one kept.
                string picture_name = "image_P_" + id;
                pic.SaveAs(Server.MapPath("~/images/" + picture_name + ".jpg"));

            }

            return RedirectToAction("Laptops");

        }



        public ActionResult ViewCustomers()
        {
            // Matches the lowercase role string that Home.Register assigns.
            var users = (from a in ctx.users where a.role == "customer" select a).ToList();
            return View(users);
        }


    }
}
