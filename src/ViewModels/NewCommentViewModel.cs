using System;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// A comment for the opportunity with that report number, not saved yet: it is kept
    /// (tempComments) and saved with the opportunity.
    /// </summary>
    [QueryProperty(nameof(ReportNum), nameof(ReportNum))]
    public class NewCommentViewModel : BaseViewModel
    {
        private string reportNum;

        public NewCommentViewModel()
        {
            AddCommand = new Command(OnAddClicked);
        }

        public Command AddCommand { get; }

        public string ReportNum
        {
            get => reportNum;
            set => SetProperty(ref reportNum, value);
        }

        public string Text { get; set; }

        async void OnAddClicked()
        {
            tempComments.Add(new DBComment { RecordNum = ReportNum, Text = Text, Datecreated = DateTime.UtcNow });
            await Shell.Current.GoToAsync("..");
        }
    }
}
