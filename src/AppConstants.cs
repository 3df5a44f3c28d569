/*
 * Compile-time constants shared across the namespace: paired MAX_ and SIZEOF_ values for repeated
 * record blocks, two fixed client identifier strings, consecutive client order-number bands, a
 * negative flag value and a contract series code.
 */
using System;

namespace RENBEMEX.OMS.Common
{
    public class AppConstants
    {
        public const Int16 MAX_ECHO = 8;
        public const Int16 MAX_ALERTPARAMETERS = 3;
        public const Int16 SIZEOF_ALERTPARAMETER = 4;
        public const Int16 MAX_SCENEPARAMETERS = 16;
        public const Int16 SIZEOF_OMSPANVALUE = 8;
        public const Int16 MAX_SERVERINFORMATIONDETAILS = 57;
        public const Int16 SIZEOF_SERVERINFORMATIONPARAMETER = 37;
        public const Int16 MAX_ORDERINFORMATION = 7;
        public const Int16 SIZEOF_ORDERINFORMATION = 503;
        public const Int16 MAX_ASSET_DESCRIPTOR = 335;
        public const Int16 SIZEOF_ASSET_DESCRIPTOR = 5;
        public const Int16 MAX_CONTRACT_BASKET_UPDATE_DETAILS = 335;
        public const Int16 SIZEOF_CONTRACT_BASKET_UPDATE_DETAILS = 6;
        public const Int16 MAX_UNDERLYING_BASKET_UPDATE_DETAILS = 335;
        public const Int16 SIZEOF_UNDERLYING_BASKET_UPDATE_DETAILS = 6;
        public const Int16 MAX_CONTRACT_STATISTICS_INFORMATION = 7;
        public const Int16 SIZEOF_CONTRACT_STATISTICS_INFORMATION = 157;
        public const Int16 MAX_GROUP_LICENSE_INFORMATION = 25;
        public const Int16 SIZEOF_GROUP_LICENSE_INFORMATION = 6;
        public const Int16 MAX_ENTITY_DESCRIPTOR = 25;
        public const Int16 SIZEOF_ENTITY_DESCRIPTOR = 17;
        public const string PROCLI_CLIENTID = "*****";
        public const string POSITION_NETCLIENTID = "*****";
        /// <summary>
        /// Client order numbers fall into consecutive bands that do not overlap: user 0 to 60000,
        /// TM 60001 to 70000, CM 70001 to 80000, and admin from 80001 with no upper bound here.
        /// Each minimum is one above the previous maximum, so moving one bound means moving its
        /// neighbour too.
        /// </summary>
        public const Int16 USER_MIN_CLIENT_ORDERNUMBER = 0;
        /// <summary>
        /// Declared Int32 because 60000 is above Int16's maximum of 32767.
        /// </summary>
        public const Int32 USER_MAX_CLIENT_ORDERNUMBER = 60000;
        public const Int32 TM_MIN_CLIENT_ORDERNUMBER = 60001;
        public const Int32 TM_MAX_CLIENT_ORDERNUMBER = 70000;
        public const Int32 CM_MIN_CLIENT_ORDERNUMBER = 70001;
        public const Int32 CM_MAX_CLIENT_ORDERNUMBER = 80000;
        public const Int32 ADMIN_MIN_CLIENT_ORDERNUMBER = 80001;
        public const Int16 SPREADBENEFITDISABLEDFLAG = -1;
        public const string UNDERLYING_CONTRACT_SERIES = "EQ";
    }
}
