/*
 * Edits, deletes and creates products and categories, behind the same admin role guard as
 * AdminController. Each write loads or builds the entity, calls SubmitChanges, and redirects to
 * the matching Admin list. A TempData message survives that one redirect for the list view to
 * show.
 */
using laptopDeals.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace laptopDeals.Controllers
{
    public class ProductController : Controller
    {
        /// <summary>
        /// MVC builds a new controller per request, so this context lasts for one request.
        /// </summary>
        e_shopDataContext ctx = new e_shopDataContext();
        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            // Sessions with any other role, or none, are redirected to Home/login before the
            // action runs.
            if ((string)Session["role"] != "Admin") filterContext.Result = RedirectToAction("login", "Home");
        }
        // GET: Product
        public ActionResult Index()
        {
            return View();
        }

        // edit,update product
        public ActionResult EditProducts(int id)
        {
            var updateProducts = ctx.Products.First(x => x.pid == id);
            updateProducts.pid = id;
            return View(updateProducts);

        }

        //delete product
        public ActionResult Delete(int id)
        {
            // First throws for an unknown id, so nothing is deleted in that case.
            var product = ctx.Products.First(x => x.pid == id);
            ctx.Products.DeleteOnSubmit(product);
            ctx.SubmitChanges();
            TempData["message"] = "Product deleted Sucessfully";
            return RedirectToAction("Laptops", "Admin");


        }
        [HttpPost]
        public ActionResult Save(Product pro)
        {
            // The posted pid selects the row; a form without it binds 0, and First throws unless a
            // product has pid 0.
            var data = (from x in ctx.Products where x.pid == pro.pid select x).First();
            data.name = pro.name;
            data.price = pro.price;
            data.category = pro.category;
            data.description = pro.description;
            ctx.SubmitChanges();
            TempData["message"] = "Product updated Sucessfully";
            return RedirectToAction("Laptops", "Admin");
        }

        // categories CRUD

        public ActionResult EditCategory(int id)
        {
            var updateCategory = ctx.Categories.First(x => x.cid == id);
            updateCategory.cid = id;
            return View(updateCategory);

        }
        public ActionResult DeleteCategory(int id)
        {
            // First throws for an unknown id before any delete is queued.
            var category = ctx.Categories.First(x => x.cid == id);
            ctx.Categories.DeleteOnSubmit(category);
            ctx.SubmitChanges();
            TempData["message"] = "Category deleted Sucessfully";
            return RedirectToAction("Category", "Admin");
        }
        [HttpPost]
        public ActionResult SaveCategory(Category cat)
        {
            // Only the name is updated; the category's image file keeps its id-based name.
            var data = (from x in ctx.Categories where x.cid == cat.cid select x).First();
            data.name = cat.name;
            ctx.SubmitChanges();
            TempData["message"] = "Category updated Sucessfully";
            return RedirectToAction("Category", "Admin");
        }
        public ActionResult AddCategory()
        {
            return View();
        }
        [HttpPost]
        public ActionResult AddCat()
        {

            // ToString throws if the form has no cat field, before anything is inserted.
            string cat_name = Request["cat"].ToString();            
            Category c = new Category();
            c.name = cat_name;           
            ctx.Categories.InsertOnSubmit(c);
            ctx.SubmitChanges();
            // Read after insert so the image is named by the new id, e.g. cid 3 gives
            // ~/images/Category_3.jpg; several uploads overwrite one another.
            int id = c.cid;
            //for uploading image
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var pic = Request.Files[i];
                pic.SaveAs(Server.MapPath("~/images/Category_" + id + ".jpg"));
            }
            return RedirectToAction("Category", "Admin");                     
        }
    }
}
