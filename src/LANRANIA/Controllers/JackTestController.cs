/*
 * Serves test pages for a controller. Most actions return their default view with no model. List
 * and EditJack pass hand-built room-type records, and GetDropParameters returns a fixed two-item
 * list as JSON. The POST actions Create and Edit redirect to Index without reading the form. Each
 * action builds its data fresh on every call, so nothing is shared between requests.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.Security;
using BDU.BaseParameters;
using Obvafen.Framework.Web;

namespace LANRANIA.Controllers
{
    public class JackTestController : Controller
    {
        //
        // GET: /JackTest/

        public ActionResult Index()
        {

            return View();
        }

        //
        // GET: /JackTest/Details/5

        public ActionResult Details(int id)
        {
            return View();
        }

        //
        // GET: /JackTest/Create

        public ActionResult Create()
        {
            return View();
        } 

        public ActionResult List()
        {
            // GetEntitys builds a new one-item list on each call, so the view always gets a single
            // record with code 1 and name "robin".
            List<BDU_PARAM_ROOM_TYPE> entList = GetEntitys();

            return View(entList);
        }

        public ActionResult List_Two()
        {
            return View();
        }

        //
        // POST: /JackTest/Create
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                // The posted collection is never read; the action only redirects to the Index
                // action.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        
        /// <summary>
        /// Limited to GET, so the Json result is built with AllowGet.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Get)]
        public ActionResult GetDropParameters()
        {
            JACK model = new JACK();
            model.Name = 1;
            model.Value = "string";
           
            List<JACK> entList = new List<JACK>();
            entList.Add(model);

            JACK model2 = new JACK();
            model2.Name = 21;
            model2.Value = "string2";
            entList.Add(model2);

            // The list serializes as a JSON array in insertion order, for example
            // [{"Name":1,"Value":"string"},{"Name":21,"Value":"string2"}].
            return Json(entList, JsonRequestBehavior.AllowGet);
        }



        //
        // GET: /JackTest/Edit/5

        public ActionResult EditJack(int id)
        {
            // The id argument is ignored; every request gets the same fixed record.
            BDU_PARAM_ROOM_TYPE model = new BDU_PARAM_ROOM_TYPE();
            model.ROTY_CODE = 1;
            model.ROTY_NAME = "robin";
            return View(model);
        }

        //
        // POST: /JackTest/Edit/5
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                // Neither id nor collection is used; the action only redirects to Index.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
        #region methods
        private List<BDU_PARAM_ROOM_TYPE> GetEntitys()
        {
            BDU_PARAM_ROOM_TYPE model = new BDU_PARAM_ROOM_TYPE();
            List<BDU_PARAM_ROOM_TYPE> entList = new  List<BDU_PARAM_ROOM_TYPE>();


            model.ROTY_CODE = 1;
            model.ROTY_NAME = "robin";
            entList.Add(model);
            return entList;
        }
        #endregion
        
    }
    /// <summary>
    /// Name holds an int, not text, so in JSON each instance appears as a numeric Name paired with
    /// a string Value.
    /// </summary>
    public class JACK
    {
        public int Name { get; set; }
        
        public string Value { get; set; }
    }
}
