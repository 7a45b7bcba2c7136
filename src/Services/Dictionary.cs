
/*
 * A plain mutable holder of label strings, with one string property per interface label and a
 * private field behind each. CurrentLanguage creates one instance per language and hands the
 * chosen one out through its dict field, so screens read text by property name, not by a lookup
 * key. Adding a label means adding a property here and a value in both tables in CurrentLanguage;
 * any table that leaves it out returns null for it.
 */
namespace CRM.Services
{
    /// <summary>
    /// Despite the name, this class is not a collection: it has no indexer, no key lookup and no
    /// enumeration, only fixed named properties.
    /// </summary>
    public class Dictionary
    {
        //Inicio Menu
        string _settings;
        /// <summary>
        /// Each property stores into and reads its own private field; a property never given a
        /// value leaves its field null.
        /// </summary>
        public string Settings
        {
            get
            {
                return _settings;
            }
            // There is no check on the value, so null or empty text is stored as given. Setting a
            // label on the instance held in CurrentLanguage.dict changes it for everyone reading
            // that table.
            set
            {
                _settings = value;
            }
        }

        string _home;
        public string Home
        {
            get
            {
                return _home;
            }
            set
            {
                _home = value;
            }
        }

        string _about;
        public string About
        {
            get
            {
                return _about;
            }
            set
            {
                _about = value;
            }
        }

        string _user;
        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        /// <summary>
        /// Label for the password field. The tables set it to "Contraseña" and "Password".
        /// </summary>
        string _pass;
        public string Pass
        {
            get
            {
                return _pass;
            }
            set
            {
                _pass = value;
            }
        }

        /// <summary>
        /// Both tables give this the same text, "Login", so it does not change when the language
        /// changes.
        /// </summary>
        string _login;
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                _login = value;
            }
        }

        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
            }
        }

        string _phone;
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
            }
        }

        string _role;
        public string Role
        {
            get
            {
                return _role;
            }
            set
            {
                _role = value;
            }
        }

        string _market;
        public string Market
        {
            get
            {
                return _market;
            }
            set
            {
                _market = value;
            }
        }

        string _region;
        public string Region
        {
            get
            {
                return _region;
            }
            set
            {
                _region = value;
            }
        }

        string _logout;
        public string Logout
        {
            get
            {
                return _logout;
            }
            set
            {
                _logout = value;
            }
        }

        string _updates;
        public string Updates
        {
            get
            {
                return _updates;
            }
            set
            {
                _updates = value;
            }
        }

        /// <summary>
        /// CleanData and EraseData only hold the captions "Clean inactive data" and "Erase
        /// database". Setting or reading them does nothing to stored data.
        /// </summary>
        string _cleanData;
        public string CleanData
        {
            get
            {
                return _cleanData;
            }
            set
            {
                _cleanData = value;
            }
        }

        string _eraseData;
        public string EraseData
        {
            get
            {
                return _eraseData;
            }
            set
            {
                _eraseData = value;
            }
        }

        string _updateCatalogs;
        public string UpdateCatalogs
        {
            get
            {
                return _updateCatalogs;
            }
            set
            {
                _updateCatalogs = value;
            }
        }

        string _salesWork;
        public string SalesWork
        {
            get
            {
                return _salesWork;
            }
            set
            {
                _salesWork = value;
            }
        }

        /// <summary>
        /// The backing field is named _prospect while the property is Prospects. A rename has to
        /// keep this getter and setter pointing at the same field.
        /// </summary>
        string _prospect;
        public string Prospects
        {
            get
            {
                return _prospect;
            }
            set
            {
                _prospect = value;
            }
        }

        string _quotes;
        public string Quotes
        {
            get
            {
                return _quotes;
            }
            set
            {
                _quotes = value;
            }
        }

        string _closed;
        public string Closed
        {
            get
            {
                return _closed;
            }
            set
            {
                _closed = value;
            }
        }

        //Formulario Record Register
        string _client;
        /// <summary>
        /// Client and the properties after it down to Closed's neighbours hold the record-form
        /// labels, and both tables fill them like the menu labels above.
        /// </summary>
        public string Client
        {
            get
            {
                return _client;
            }
            set
            {
                _client = value;
            }
        }

        /// <summary>
        /// The English table sets this to "Register", so the text shown is not the property name.
        /// The Spanish table gives "Registro".
        /// </summary>
        string _record;
        public string Record
        {
            get
            {
                return _record;
            }
            set
            {
                _record = value;
            }
        }

        string _opportunity;
        public string Opportunity
        {
            get
            {
                return _opportunity;
            }
            set
            {
                _opportunity = value;
            }
        }

        string _status;
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        string _comments;
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                _comments = value;
            }
        }

        string _vendorComments;
        public string VendorComments
        {
            get
            {
                return _vendorComments;
            }
            set
            {
                _vendorComments = value;
            }
        }

        string _line;
        public string Line
        {
            get
            {
                return _line;
            }
            set
            {
                _line = value;
            }
        }

        string _goal;
        public string Goal
        {
            get
            {
                return _goal;
            }
            set
            {
                _goal = value;
            }
        }

        string _sales;
        public string Sales
        {
            get
            {
                return _sales;
            }
            set
            {
                _sales = value;
            }
        }

        string _comingSoon;
        public string ComingSoon
        {
            get
            {
                return _comingSoon;
            }
            set
            {
                _comingSoon = value;
            }
        }

        /// <summary>
        /// This field is named in a different case style from the other fields, but like them it is
        /// read and written only by the property just below it.
        /// </summary>
        string _GoalvsSales;

        public string GoalvsSales
        {
            get
            {
                return _GoalvsSales;
            }
            set
            {
                _GoalvsSales = value;
            }
        }

        string _authorizing;
        public string Authorizing
        {
            get
            {
                return _authorizing;
            }
            set
            {
                _authorizing = value;
            }
        }

        string _new;
        public string New
        {
            get
            {
                return _new;
            }
            set
            {
                _new = value;
            }
        }

        string _contact;
        public string Contact
        {
            get
            {
                return _contact;
            }
            set
            {
                _contact = value;
            }
        }

        string _businessName;
        public string BusinessName
        {
            get
            {
                return _businessName;
            }
            set
            {
                _businessName = value;
            }
        }

        /// <summary>
        /// Holds the caption "ID Cliente" / "Client ID" for the field label, not a client's actual
        /// identifier.
        /// </summary>
        string _clientId;
        public string ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                _clientId = value;
            }
        }

        string _reports;
        public string Reports
        {
            get
            {
                return _reports;
            }
            set
            {
                _reports = value;
            }
        }

        /// <summary>
        /// Loading is the last label, and both tables set it. Any new label needs the same two
        /// assignments to avoid returning null.
        /// </summary>
        string _loading;
        public string Loading
        {
            get
            {
                return _loading;
            }
            set
            {
                _loading = value;
            }
        }
    }
}
