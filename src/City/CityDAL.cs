/*
 * Maps a city entity to its settings view model, copying only the key and name; the state and
 * country links are not carried over.
 */
using BillerLite.Model.Settings;

namespace BillerLite.DAL.City
{
    public class CityDAL
    {
        /// <summary>
        /// Null for a null city.
        /// </summary>
        public static CityDetailViewModel ConvertToDetailViewModel(tblCity tblCity)
        {
            if (tblCity == null) return null;
            return new CityDetailViewModel
            {
                CityID = tblCity.CityID,
                CityName = tblCity.CityName,
            };
        }
    }
}
