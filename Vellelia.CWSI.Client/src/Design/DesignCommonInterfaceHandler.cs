/*
 * Answers the common-interface calls for the designer with canned data and no I/O. GetCalibrators
 * returns three calibrators that differ only in id, manufacturer, model and serial number.
 * GetClientInfo builds on it and on GetSerialPorts, so its device and port lists always match what
 * those two return. Lookups by id always report NotFound, and releases always report OK.
 */
using System;
using System.Collections.Generic;
using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Entities;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Domain.CommonApi.Entities;

namespace Vellelia.CWSI.Client.Design
{
    class DesignCommonInterfaceHandler : ICommonInterfaceHandler
    {
        public ICWSIResponse<CalibratorInfoCollection> GetCalibrators()
        {
            // Each call builds a new collection, so callers may change the result without
            // affecting later calls. All three entries share the FCINTF family and the same
            // interface flags, with Files off and the other four on, and none is reserved.
            CalibratorInfoCollection data = new CalibratorInfoCollection();
            data.Items.AddRange(new[] {
            new CalibratorInfoCollectionItem
            {
                CalibratorFamily = "FCINTF",
                CalibratorId = "1",
                Interfaces = new CalibratorInterfaces
                {
                    Data = true,
                    Fcintf = true,
                    Files = false,
                    Instruments = true,
                    Results = true
                },
                Manufacturer = "M1",
                Model = "M1",
                Reserved = false,
                SerialNumber = "SN1"
            },
            new CalibratorInfoCollectionItem
            {
                CalibratorFamily = "FCINTF",
                CalibratorId = "2",
                Interfaces = new CalibratorInterfaces
                {
                    Data = true,
                    Fcintf = true,
                    Files = false,
                    Instruments = true,
                    Results = true
                },
                Manufacturer = "M2",
                Model = "M2",
                Reserved = false,
                SerialNumber = "SN2"
            },
            new CalibratorInfoCollectionItem
            {
                CalibratorFamily = "FCINTF",
                CalibratorId = "3",
                Interfaces = new CalibratorInterfaces
                {
                    Data = true,
                    Fcintf = true,
                    Files = false,
                    Instruments = true,
                    Results = true
                },
                Manufacturer = "M3",
                Model = "M3",
                Reserved = false,
                SerialNumber = "SN3"
            }
            });
            return new CWSIResponse<CalibratorInfoCollection>(new Status { Code = HttpStatusCode.OK }, data);
        }

        public ICWSIResponse<ClientInfo> GetClientInfo()
        {
            ClientInfo data = new ClientInfo();
            data.Api.Add("1");
            data.CommonInterface.Add("1.6.204");
            data.Dto.Add("2.0");
            // Reuses GetCalibrators so the client info lists the same three calibrators; its
            // status is not checked and DtoResult is read directly.
            data.SerialDevices.AddRange(GetCalibrators().DtoResult.Items);
            // Adds the four ports from GetSerialPorts, so the port list runs COM1 to COM4.
            data.Ports.AddRange(GetSerialPorts());
            return new CWSIResponse<ClientInfo>(new Status { Code = HttpStatusCode.OK }, data);
        }

        public ICWSIResponse<ICalibrator> GetCalibratorById(string calibratorId, Guid clientId)
        {
            // No calibrator is ever found here, and the result data is null, so callers must check
            // the status before using it.
            return new CWSIResponse<ICalibrator>(new Status { Code = HttpStatusCode.NotFound }, null);
        }

        public ICWSIResponse ReleaseAllCalibrators()
        {
            return new CWSIResponse(new Status { Code = HttpStatusCode.OK });
        }

        public ICWSIResponse<ICalibrator> ReleaseCalibratorById(string calibratorId)
        {
            // Reports OK but with null data, whatever id is passed.
            return new CWSIResponse<ICalibrator>(new Status { Code = HttpStatusCode.OK }, null);
        }
        public IEnumerable<Port> GetSerialPorts()
        {
            // Four ports, COM1 to COM4, in a new array on each call.
            return new[] {
                new Port{Serial = "COM1" },
                new Port{Serial = "COM2" },
                new Port{Serial = "COM3" },
                new Port{Serial = "COM4" }
            };
        }
    }
}
