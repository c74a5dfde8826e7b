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
            var adcat = InsertExtentions.NewCategory(oe, "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert").Save();
            // Setting buy
            adcat = InsertExtentions.NewCategory(oe, "خرید","Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // setting sell
            adcat = InsertExtentions.NewCategory(oe, "فروش", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // setting service
            adcat = InsertExtentions.NewCategory(oe, "خدمان", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // setting rent
            adcat = InsertExtentions.NewCategory(oe, "اجاره", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting job
            adcat = InsertExtentions.NewCategory(oe, "استخدام", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting Edu
            adcat = InsertExtentions.NewCategory(oe, "آموزش", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting Residence
            adcat = InsertExtentions.NewCategory(oe, "ملک", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting Car
            adcat = InsertExtentions.NewCategory(oe, "خودرو", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting Gold
            adcat = InsertExtentions.NewCategory(oe, "ارزی-مالی", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");

            // Setting Medical
            adcat = InsertExtentions.NewCategory(oe, "پزشکی", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting Appearance
            adcat = InsertExtentions.NewCategory(oe, "لوازم", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert");
            // Setting Acceasroies
            adcat = InsertExtentions.NewCategory(oe, "ارتباطات", "Ads");
            oe.XCategories.EFRepository().Insert(adcat, "Error Insert").Save();


            // Now Setting the basic location

            var np = InsertExtentions.NewLocation(oe,"Ads",1);
            oe.XLocations.EFRepository().Insert(np, "Error Insert").Save();

            // we need to insert the cities first
            // Targeting Iran
            np = InsertExtentions.NewLocation(oe, "Iran", 1,"Ads");
            oe.XLocations.EFRepository().Insert(np, "Error Insert").Save();
            // Tehran
            np = InsertExtentions.NewLocation(oe, "تهران", 1, "Iran");
            oe.XLocations.EFRepository().Insert(np, "Error Insert");

            // Tabriz
            np = InsertExtentions.NewLocation(oe, "تبریز", 2, "Iran");
            oe.XLocations.EFRepository().Insert(np, "Error Insert");

            // Esfahan
            np = InsertExtentions.NewLocation(oe, "اصفهان", 3, "Iran");
            oe.XLocations.EFRepository().Insert(np, "Error Insert");

            //Ardabil
            np = InsertExtentions.NewLocation(oe, "اردبیل", 4, "Iran");
            oe.XLocations.EFRepository().Insert(np, "Error Insert").Save();

            // now insert sub locations
            // note that we should target the real location id

            // Tehran
            np = InsertExtentions.NewLocation(oe, "تهران", 1, "تهران");
            oe.XLocations.EFRepository().Insert(np, "Error Insert");

            // Eslameshahr
            np = InsertExtentions.NewLocation(oe, "اسلام شهر", 2, "تهران");
            oe.XLocations.EFRepository().Insert(np, "Error Insert");

            // Tabriz/Tabriz
            np = InsertExtentions.NewLocation(oe, "تبریز", 1, "تبریز");
            oe.XLocations.EFRepository().Insert(np, "Error Insert");

            // Tabriz/khoy
            np = InsertExtentions.NewLocation(oe, "خوی", 1, "تبریز");
            oe.XLocations.EFRepository().Insert(np, "Error Insert").Save();

            return Content("append");
        }
    }
}
