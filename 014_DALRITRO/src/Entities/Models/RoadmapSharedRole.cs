/*
 * Holds one user's share permission on a roadmap and turns a change of that permission into
 * activity records. The User setter keeps a basic-info instance built from the given user, and
 * Action raises PropertyChanged only when its value actually changes. GenerateActivities compares
 * this share with an earlier share and reports the difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DALRITRO.Entities.Models
{
    public class RoadmapSharedRole : System.ComponentModel.INotifyPropertyChanged
    {
        private User user;
        public User User
        {
            get { return user; }
            set
            {
                if (value != null)
                {
                    // Stores the instance returned by User.CreateBasicInfoInstance, not the object
                    // passed in; null is stored as is, and no PropertyChanged is raised for User.
                    user = User.CreateBasicInfoInstance(value);
                }
                else
                {
                    user = value;
                }
            }
        }

        private ShareAction action;
        public ShareAction Action
        {
            get { return action; }
            set
            {
                if (action != value)
                {
                    action = value;
                    this.OnPropertyChanged("Action");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        internal List<Activity> GenerateActivities(RoadmapSharedRole oldShare, Roadmap newRoadmap, User updator)
        {
            var activitys = new List<Activity>();
            // Only a change of Action produces an activity, so an unchanged action yields an empty
            // list; the description reads like "<user name> (from <old action> permission to <new
            // action> permission)".
            if (this.Action != oldShare.Action)
            {
                activitys.Add(Activity.CreateRoadmapUserShareUpdated(newRoadmap.ID, newRoadmap.Name, updator,
                    String.Format("{0} (from {1} permission to {2} permission)",
                    this.User.Name, oldShare.Action, this.Action), newRoadmap.TeamID, newRoadmap.IsPublic));
            }


            return activitys;
        }





        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
