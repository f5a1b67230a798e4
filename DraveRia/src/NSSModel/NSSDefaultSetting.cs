/*
 * Holds a LAN domain user name and password as public mutable static strings, read and changed
 * without creating an instance.
 */
using System;

namespace NSSModel
{
    public class NSSDefaultSetting
    {
        public NSSDefaultSetting()
        {

        }
        public static String LanDomainUserName = "lan.user@example.com";
        public static String LanDomainUserPassword = "<LAN_DOMAIN_PASSWORD>";
    }
}
