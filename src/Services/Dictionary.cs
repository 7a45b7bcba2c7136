using System.Collections.Generic;

namespace CRM.Services
{
    /// <summary>
    /// One set of interface labels for a single language. CurrentLanguage builds one instance per
    /// language with object initializers, so each public property here needs a matching entry in
    /// both esp and eng.
    /// </summary>
    public class Dictionary
    {
        //Inicio Menu
        string _settings;
        /// <summary>
        /// Each property only stores into its own private field; a property never given a value
        /// leaves its field null.
        /// </summary>
        public string Settings
        {
            set
            {
                _settings = value;
            }
        }

        string _home;
        public string Home
        {
            set
            {
                _home = value;
            }
        }

        string _about;
        public string About
        {
            set
            {
                _about = value;
            }
        }

        string _user;
        public string User
        {
            set
            {
                _user = value;
            }
        }

        string _pass;
        public string Pass
        {
            set
            {
                _pass = value;
            }
        }

        string _login;
        public string Login
        {
            set
            {
                _login = value;
            }
        }

        string _name;
        public string Name
        {
            set
            {
                _name = value;
            }
        }

        string _email;
        public string Email
        {
            set
            {
                _email = value;
            }
        }

        string _phone;
        public string Phone
        {
            set
            {
                _phone = value;
            }
        }

        string _role;
        public string Role
        {
            set
            {
                _role = value;
            }
        }

        string _market;
        public string Market
        {
            set
            {
                _market = value;
            }
        }

        string _region;
        public string Region
        {
            set
            {
                _region = value;
            }
        }

        string _logout;
        public string Logout
        {
            set
            {
                _logout = value;
            }
        }

        string _updates;
        public string Updates
        {
            set
            {
                _updates = value;
            }
        }

        string _cleanData;
        public string CleanData
        {
            set
            {
                _cleanData = value;
            }
        }

        string _eraseData;
        public string EraseData
        {
            set
            {
                _eraseData = value;
            }
        }

        string _updateCatalogs;
        public string UpdateCatalogs
        {
            set
            {
                _updateCatalogs = value;
            }
        }

        /// <summary>
        /// Property and field names differ in places (Prospects stores to _prospect), so renaming
        /// one does not rename the other.
        /// </summary>
        string _salesWork;
        public string SalesWork
        {
            set
            {
                _salesWork = value;
            }
        }

        string _prospect;
        public string Prospects
        {
            set
            {
                _prospect = value;
            }
        }

        string _quotes;
        public string Quotes
        {
            set
            {
                _quotes = value;
            }
        }

        string _closed;
        public string Closed
        {
            set
            {
                _closed = value;
            }
        }

        //Formulario Record Register
        string _client;
        public string Client
        {
            set
            {
                _client = value;
            }
        }

        /// <summary>
        /// Spanish "Registro" and English "Register" both go here, as a noun or a verb depending on
        /// the language.
        /// </summary>
        string _record;
        public string Record
        {
            set
            {
                _record = value;
            }
        }

        string _opportunity;
        public string Opportunity
        {
            set
            {
                _opportunity = value;
            }
        }

        string _status;
        public string Status
        {
            set
            {
                _status = value;
            }
        }

        string _comments;
        public string Comments
        {
            set
            {
                _comments = value;
            }
        }

        string _vendorComments;
        public string VendorComments
        {
            set
            {
                _vendorComments = value;
            }
        }

        string _line;
        public string Line
        {
            set
            {
                _line = value;
            }
        }

        string _goal;
        public string Goal
        {
            set
            {
                _goal = value;
            }
        }

        string _sales;
        public string Sales
        {
            set
            {
                _sales = value;
            }
        }

        /// <summary>
        /// The spelling CommingSoon is part of the property name used by both initializers;
        /// renaming it means changing both sets.
        /// </summary>
        string _commingSoon;
        public string CommingSoon
        {
            set
            {
                _commingSoon = value;
            }
        }

        /// <summary>
        /// This field alone starts with a capital after the underscore; it is still private and set
        /// only from GoalvsSales.
        /// </summary>
        string _GoalvsSales;

        public string GoalvsSales
        {
            set
            {
                _GoalvsSales = value;
            }
        }

        string _authorizing;
        public string Authorizing
        {
            set
            {
                _authorizing = value;
            }
        }

        string _new;
        public string New
        {
            set
            {
                _new = value;
            }
        }

        string _contact;
        public string Contact
        {
            set
            {
                _contact = value;
            }
        }

        /// <summary>
        /// BuisnessName keeps this spelling in both initializers, so renaming it means changing
        /// both sets together.
        /// </summary>
        string _buisnessName;
        public string BuisnessName
        {
            set
            {
                _buisnessName = value;
            }
        }

        /// <summary>
        /// Holds the label text for a client identifier, not an identifier value itself.
        /// </summary>
        string _clientId;
        public string ClientId
        {
            set
            {
                _clientId = value;
            }
        }

        string _reports;
        public string Reports
        {
            set
            {
                _reports = value;
            }
        }

        /// <summary>
        /// Loading and Authorizing hold progress-message labels; like the others, they stay null
        /// unless both language sets provide them.
        /// </summary>
        string _loading;
        public string Loading
        {
            set
            {
                _loading = value;
            }
        }
    }
}
