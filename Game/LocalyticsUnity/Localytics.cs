/*
 * Data holders for customer, region and push campaign info. CustomerInfo.ToDictionary turns its
 * set fields into a string map with snake_case keys, leaving out null fields; CircularRegionInfo
 * adds an integer radius to RegionInfo, and PushCampaignInfo adds nothing to
 * NotificationCampaignInfo.
 */
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

namespace LocalyticsUnity
{
    public class CustomerInfo
    {
        private string customerId;
        private string firstName;
        private string lastName;
        private string fullName;
        private string emailAddress;

        public string CustomerId
        {
            get { return customerId; }
            set { customerId = value; }
        }
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }

        /// <summary>
        /// Example: with only FirstName "A" and EmailAddress "b" set, the result has two entries,
        /// first_name and email_address. Empty strings are kept, since only null is skipped, and
        /// each key is added at most once, so Add cannot meet a duplicate.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (customerId != null)
            {
                dictionary.Add("customer_id", customerId);
            }
            if (firstName != null)
            {
                dictionary.Add("first_name", firstName);
            }
            if (lastName != null)
            {
                dictionary.Add("last_name", lastName);
            }
            if (fullName != null)
            {
                dictionary.Add("full_name", fullName);
            }
            if (emailAddress != null)
            {
                dictionary.Add("email_address", emailAddress);
            }
            return dictionary;
        }
    }

    public class CircularRegionInfo : RegionInfo
    {
        private int radius;

        /// <summary>
        /// No range check is made; any int, including zero or a negative value, is stored as given.
        /// </summary>
        public int Radius
        {
            get { return radius; }
            set { radius = value; }
        }
    }

    public class PushCampaignInfo : NotificationCampaignInfo
    {
    }
}
