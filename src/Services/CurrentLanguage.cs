/*
 * Holds the interface labels for the active language in one static table that all callers share.
 * When the class is first used, it builds two Dictionary instances with object initializers: one
 * with Spanish text and one with English text. SetLanguage then points the public dict field at
 * one of them, chosen by an exact language code. Screens read a label as a property of dict, so
 * SetLanguage must run before the first read; until then dict is null and any label read throws.
 * Each table fills all 39 label properties.
 */
using System.Collections.Generic;

namespace CRM.Services
{
    public static class CurrentLanguage
    {
        /// <summary>
        /// This field is a reference to one of the two prebuilt tables, not a copy. Writing a label
        /// through it, as in dict.Home = "x", changes that language's table for every later reader
        /// and every later SetLanguage call that picks it again.
        /// </summary>
        public static Dictionary dict;
        /// <summary>
        /// Keeps the last code passed in, even one that matched no case. Within this class it is
        /// only read by the switch below.
        /// </summary>
        private static string language;
        /// <summary>
        /// The Spanish table is chosen by the code "SPANISH". Its property set matches the English
        /// table one for one, so a screen sees a value for every label in either language.
        /// </summary>
        static Dictionary esp = new Dictionary
        {
            Settings = "Configuración",
            Home = "Inicio",
            About = "Acerca de",
            User = "Usuario",
            Pass = "Contraseña",
            Login = "Login",
            Name = "Nombre",
            Email = "Correo",
            Phone = "Teléfono",
            Role = "Cargo",
            Market = "Mercado",
            Region = "Región",
            Logout = "Cerrar Sesión",
            Updates = "Actualizaciones",
            CleanData = "Limpiar datos inactivos",
            EraseData = "Borrar database",
            UpdateCatalogs = "Actualizar catálogos",
            SalesWork = "Actividad de Ventas",
            Prospects = "Prospectos",
            Quotes = "Cotizaciones",
            Closed = "Cerrados",
            Client = "Cliente",
            Record = "Registro",
            Opportunity = "Oportunidad",
            Status = "Estatus",
            Comments = "Comentarios",
            VendorComments = "Comentarios vendor",
            Line = "Linea",
            Goal = "Objetivo",
            Sales = "Ventas",
            ComingSoon = "Próximamente",
            GoalvsSales = "Objetivo vs. Ventas",
            Authorizing = "Autenticando",
            New = "Nuevo",
            Contact = "Contacto",
            BusinessName = "Razón Social",
            ClientId = "ID Cliente",
            Reports = "Reportes",
            Loading = "Cargando"
        };

        /// <summary>
        /// The English table is chosen by the code "ENGLISH". Adding a property to Dictionary
        /// without setting it here leaves that label null in English only.
        /// </summary>
        static Dictionary eng = new Dictionary
        {
            Settings = "Settings",
            Home = "Home",
            About = "About",
            User = "User",
            Pass = "Password",
            Login = "Login",
            Name = "Name",
            Email = "Email",
            Phone = "Phone",
            Role = "Role",
            Market = "Market",
            Region = "Region",
            Logout = "Log out",
            Updates = "Updates",
            CleanData = "Clean inactive data",
            EraseData = "Erase database",
            UpdateCatalogs = "Catalog updates",
            SalesWork = "Sales Work",
            Prospects = "Prospects",
            Quotes = "Quotes",
            Closed = "Closed",
            Client = "Client",
            Record = "Register",
            Opportunity = "Opportunity",
            Status = "Status",
            Comments = "Comments",
            VendorComments = "Vendor comments",
            Line = "Line",
            Goal = "Goal",
            Sales = "Sales",
            ComingSoon = "Comming soon",
            GoalvsSales = "Goal vs. Sales",
            Authorizing = "Authorizing",
            New = "New",
            Contact = "Contact",
            BusinessName = "Business name",
            ClientId = "Client ID",
            Reports = "Reports",
            Loading = "Loading"
        };

        /// <summary>
        /// Selects the table by code. For example, SetLanguage("ENGLISH") makes dict.Logout read
        /// "Log out", and a later SetLanguage("SPANISH") makes it read "Cerrar Sesión".
        /// </summary>
        public static void SetLanguage(string lang)
        {
            language = lang;

            // String switch cases compare exactly and are case-sensitive, so "english", "Spanish",
            // an empty string or null match nothing. In that case dict is left as it was: null if
            // no valid code has been set yet, otherwise the previous table.
            switch (language)
            {
                case "SPANISH":
                    dict = esp;
                    break;
                case "ENGLISH":
                    dict = eng;
                    break;
            }

        }
    }
}
