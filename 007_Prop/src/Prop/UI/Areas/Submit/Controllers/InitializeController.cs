/*
 * Seeds initial data in one request. FirstTime builds an Ads root category with twelve child
 * categories, then a separate location tree: an Ads root, one country under it, four cities under
 * the country and four sub-locations under two of those cities. Each record is built by the
 * InsertExtentions helpers, which take the parent by name. Each group of inserts is saved before
 * any later group names one of its members as parent. Index only returns its view.
 */
using Prop.Models.XObject;
using System;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;

namespace Prop.UI.Areas.Submit.Controllers
{
    public class InitializeController : Controller
    {
        // GET: Submit/Initialize
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult FirstTime()
        {
            var oe = new XOE();
            // We first need to set up the ad root
            var category = InsertExtentions.NewCategory(oe, "Ads");
            // The root is saved right away, so it is stored before the children below that name
            // "Ads" as their parent are built.
            oe.XCategories.EFRepository().Insert(category, "Error Insert").Save();
            // Setting buy
            category = InsertExtentions.NewCategory(oe, "خرید","Ads");
            // Child categories are only inserted here, and the whole batch is stored by the Save
            // at the end of the group.
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // setting sell
            category = InsertExtentions.NewCategory(oe, "فروش", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // setting service
            category = InsertExtentions.NewCategory(oe, "خدمان", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // setting rent
            category = InsertExtentions.NewCategory(oe, "اجاره", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting job
            category = InsertExtentions.NewCategory(oe, "استخدام", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting Edu
            category = InsertExtentions.NewCategory(oe, "آموزش", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting Residence
            category = InsertExtentions.NewCategory(oe, "ملک", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting Car
            category = InsertExtentions.NewCategory(oe, "خودرو", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting Gold
            category = InsertExtentions.NewCategory(oe, "ارزی-مالی", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");

            // Setting Medical
            category = InsertExtentions.NewCategory(oe, "پزشکی", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting Appearance
            category = InsertExtentions.NewCategory(oe, "لوازم", "Ads");
            oe.XCategories.EFRepository().Insert(category, "Error Insert");
            // Setting Acceasroies
            category = InsertExtentions.NewCategory(oe, "ارتباطات", "Ads");
            // This Save commits all twelve child categories at once.
            oe.XCategories.EFRepository().Insert(category, "Error Insert").Save();


            // Now Setting the basic location

            var location = InsertExtentions.NewLocation(oe,"Ads",1);
            // Locations form their own tree with its own "Ads" root, which is saved before the
            // country that names it.
            oe.XLocations.EFRepository().Insert(location, "Error Insert").Save();

            // we need to insert the cities first
            // Targeting Iran
            location = InsertExtentions.NewLocation(oe, "Iran", 1,"Ads");
            oe.XLocations.EFRepository().Insert(location, "Error Insert").Save();
            // Tehran
            location = InsertExtentions.NewLocation(oe, "تهران", 1, "Iran");
            oe.XLocations.EFRepository().Insert(location, "Error Insert");

            // Tabriz
            location = InsertExtentions.NewLocation(oe, "تبریز", 2, "Iran");
            oe.XLocations.EFRepository().Insert(location, "Error Insert");

            // Esfahan
            location = InsertExtentions.NewLocation(oe, "اصفهان", 3, "Iran");
            oe.XLocations.EFRepository().Insert(location, "Error Insert");

            //Ardabil
            location = InsertExtentions.NewLocation(oe, "اردبیل", 4, "Iran");
            // The four cities are committed together here, before sub-locations that name a city
            // as parent are built.
            oe.XLocations.EFRepository().Insert(location, "Error Insert").Save();

            // now insert sub locations
            // note that we should target the real location id

            // Tehran
            location = InsertExtentions.NewLocation(oe, "تهران", 1, "تهران");
            // This sub-location uses the same name string as its parent city, so the tree holds
            // two locations with that name at different levels.
            oe.XLocations.EFRepository().Insert(location, "Error Insert");

            // Eslameshahr
            location = InsertExtentions.NewLocation(oe, "اسلام شهر", 2, "تهران");
            oe.XLocations.EFRepository().Insert(location, "Error Insert");

            // Tabriz/Tabriz
            location = InsertExtentions.NewLocation(oe, "تبریز", 1, "تبریز");
            oe.XLocations.EFRepository().Insert(location, "Error Insert");

            // Tabriz/khoy
            location = InsertExtentions.NewLocation(oe, "خوی", 1, "تبریز");
            oe.XLocations.EFRepository().Insert(location, "Error Insert").Save();

            // The plain text "append" is the only response, and no view is rendered.
            return Content("append");
        }
    }
}
