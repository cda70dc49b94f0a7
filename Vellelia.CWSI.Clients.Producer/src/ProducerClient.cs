namespace Vellelia.CWSI.Clients.Producer
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    using Vellelia.CWSI.Clients.ClientBase;
    using Vellelia.CWSI.Clients.Producer.Interfaces;
    using Vellelia.CWSI.Domain.ClientApi.Entities;
    using Vellelia.CWSI.Domain.ClientApi.Interfaces;
    using Vellelia.CWSI.Domain.CommonApi;
    using Vellelia.CWSI.Domain.CommonApi.Entities;
    using Vellelia.CWSI.Domain.CommonApi.Interfaces;
    using Vellelia.CWSI.Infrastructure.Serialization;

    /// <summary>
    /// The Producer implementation of the CWSI client. This class contains the build in business logic for how to act as a producer in the CWSI.
    /// To be able to provide a CWSI compliant application, an implementation of the <see cref="IProducerClientController"/> must be provided to perform the calls to a client application. Also see <see cref="ProducerClient"/>.
    /// </summary>
    public class ProducerClient : CWSIClientBase, IProducerClientAsync
    {
        private readonly IProducerClientController _producerClientController;

        /// <summary>
        /// Receive a GetClientInfo request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetClientInfoRequest(CWSIMessageArgs messageArgs)
        {
            // The same metadata object is mutated and sent back as the reply header, whether the
            // call succeeds or fails.
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetClientInfo Request from { metadata.Source }");
            try
            {
                // The request carries no payload. Only the sender's SourceGuid is passed to the
                // controller.
                ICWSIResponse<ClientInfo> result = _producerClientController.GetClientInfo(metadata.SourceGuid);
                ClientInfo clientInfo = result.DtoResult;

                // The controller's Status is copied verbatim, so a non-success status still
                // travels back as a normal _cb reply, not as a ClientError.
                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetClientInfo_cb;
                // BounceBack happens inside the Send...Response method, so it must not also be
                // called here.
                SendGetClientInfoResponse(metadata, clientInfo);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and returned. The stack trace is not sent.
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception from the controller or from sending is reported as BadRequest,
                // whatever its cause.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id. In that
                // case the header is sent with its addressing as it stands.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                // The error reply has a header but no payload, so the receiver must read it from
                // Status alone.
                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a SetApiVersion request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveSetApiVersionRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            // The raw payload bytes follow the header and are deserialized below.
            byte[] message = messageArgs.Message;

            Log.Debug($"Received SetApiVersion Request from { metadata.Source }");
            // Deserialization happens before the try block, so a bad payload raises out of this
            // method and is not turned into a ClientError reply here.
            ApiVersionInfo apiVersionInfo = Serializer.GetPayload<ApiVersionInfo>(message);

            try
            {
                // SetApiVersion returns only a status, so the reply below carries no payload.
                ICWSIResponse result = _producerClientController.SetApiVersion(apiVersionInfo, metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.SetApiVersion_cb;
                SendSetApiVersionResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception from the controller or from sending is reported as BadRequest,
                // whatever its cause.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                // The error reply has a header but no payload.
                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorInfoList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorInfoListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorInfoList Request from { metadata.Source }");
            try
            {
                // A list request takes no calibrator id, only the sender's SourceGuid.
                ICWSIResponse<CalibratorInfoCollection> result = _producerClientController.GetCalibratorInfoList(
                    metadata.SourceGuid);
                CalibratorInfoCollection calibratorInfoCollection = result.DtoResult;

                // The controller's status is passed through unchanged.
                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorInfoList_cb;
                SendGetCalibratorInfoListResponse(metadata, calibratorInfoCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorInfo request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorInfoRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorInfo Request from { metadata.Source }");
            try
            {
                // The calibrator is identified by CalibratorId in the header, not by the payload.
                ICWSIResponse<CalibratorInfo> result = _producerClientController.GetCalibratorInfo(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                CalibratorInfo calibratorInfo = result.DtoResult;

                // The controller's status is passed through unchanged, and DtoResult may accompany
                // a non-success status.
                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorInfo_cb;
                SendGetCalibratorInfoResponse(metadata, calibratorInfo);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a ReserveCalibrator request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveReserveCalibratorRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received ReserveCalibrator Request from { metadata.Source }");
            try
            {
                // Reservation is keyed by both the calibrator and the requesting SourceGuid, so
                // the controller can tell which consumer holds it.
                ICWSIResponse result = _producerClientController.ReserveCalibrator(
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                // The reply carries no payload. Whether the reservation succeeded is conveyed only
                // by Status.
                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.ReserveCalibrator_cb;
                SendReserveCalibratorResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a ReleaseCalibrator request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveReleaseCalibratorRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received ReleaseCalibrator Request from { metadata.Source }");
            try
            {
                // Release is passed the same pair of ids as reservation, so the controller can
                // match the releasing consumer.
                ICWSIResponse result = _producerClientController.ReleaseCalibrator(
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                // Success or refusal is conveyed only by Status.
                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.ReleaseCalibrator_cb;
                SendReleaseCalibratorResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorSettings request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorSettingsRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorSettings Request from { metadata.Source }");
            try
            {
                // The settings are read for the calibrator named in the header.
                ICWSIResponse<Settings> result = _producerClientController.GetCalibratorSettings(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                Settings settings = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorSettings_cb;
                SendGetCalibratorSettingsResponse(metadata, settings);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a UpdateCalibratorSettings request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveUpdateCalibratorSettingsRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received UpdateCalibratorSettings Request from { metadata.Source }");
            // The payload is decoded before the try block, so a malformed Settings payload raises
            // out of this method and is not answered with an error reply.
            Settings settings = Serializer.GetPayload<Settings>(message);

            try
            {
                // The payload comes first in the argument order, followed by the ids from the
                // header.
                ICWSIResponse result = _producerClientController.UpdateCalibratorSettings(
                    settings,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.UpdateCalibratorSettings_cb;
                SendUpdateCalibratorSettingsResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a SetCalibratorCommunication request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveSetCalibratorCommunicationRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received SetCalibratorCommunication Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Communication communication = Serializer.GetPayload<Communication>(message);

            try
            {
                // Argument order is payload, then calibrator id, then sender.
                ICWSIResponse result = _producerClientController.SetCalibratorCommunication(
                    communication,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.SetCalibratorCommunication_cb;
                SendSetCalibratorCommunicationResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorCommunication request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorCommunicationRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorCommunication Request from { metadata.Source }");
            try
            {
                // The request carries no payload. The calibrator comes from the header.
                ICWSIResponse<Communication> result = _producerClientController.GetCalibratorCommunication(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                Communication communication = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorCommunication_cb;
                SendGetCalibratorCommunicationResponse(metadata, communication);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorInstrumentList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorInstrumentListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorInstrumentList Request from { metadata.Source }");
            try
            {
                // The list is scoped to the CalibratorId in the header.
                ICWSIResponse<InstrumentCollection> result = _producerClientController.GetCalibratorInstrumentList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                InstrumentCollection instrumentCollection = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorInstrumentList_cb;
                SendGetCalibratorInstrumentListResponse(metadata, instrumentCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a AddCalibratorInstrument request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveAddCalibratorInstrumentRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received AddCalibratorInstrument Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Instrument instrument = Serializer.GetPayload<Instrument>(message);

            try
            {
                // Adding returns the new collection item rather than only a status, so the reply
                // below carries a payload.
                ICWSIResponse<InstrumentCollectionItem> result = _producerClientController.AddCalibratorInstrument(
                    instrument,
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                InstrumentCollectionItem instrumentCollectionItem = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.AddCalibratorInstrument_cb;
                SendAddCalibratorInstrumentResponse(metadata, instrumentCollectionItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteAllCalibratorInstruments request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteAllCalibratorInstrumentsRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteAllCalibratorInstruments Request from { metadata.Source }");
            try
            {
                // This deletes every instrument of the calibrator. No instrument id is read from
                // the header.
                ICWSIResponse result = _producerClientController.DeleteAllCalibratorInstruments(
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteAllCalibratorInstruments_cb;
                SendDeleteAllCalibratorInstrumentsResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorInstrument request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorInstrumentRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorInstrument Request from { metadata.Source }");
            try
            {
                // Both CalibratorId and InstrumentId come from the header.
                ICWSIResponse<Instrument> result = _producerClientController.GetCalibratorInstrument(
                    metadata.CalibratorId,
                    metadata.InstrumentId,
                    metadata.SourceGuid);
                Instrument instrument = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorInstrument_cb;
                SendGetCalibratorInstrumentResponse(metadata, instrument);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a UpdateCalibratorInstrument request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveUpdateCalibratorInstrumentRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received UpdateCalibratorInstrument Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Instrument instrument = Serializer.GetPayload<Instrument>(message);

            try
            {
                // The instrument to update is named by InstrumentId in the header. The payload
                // supplies the new content.
                ICWSIResponse result = _producerClientController.UpdateCalibratorInstrument(
                    instrument,
                    metadata.CalibratorId,
                    metadata.InstrumentId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.UpdateCalibratorInstrument_cb;
                SendUpdateCalibratorInstrumentResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorInstrument request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorInstrumentRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorInstrument Request from { metadata.Source }");
            try
            {
                // Only this instrument is deleted. Compare DeleteAllCalibratorInstruments, which
                // removes all of them.
                ICWSIResponse result = _producerClientController.DeleteCalibratorInstrument(
                    metadata.CalibratorId,
                    metadata.InstrumentId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorInstrument_cb;
                SendDeleteCalibratorInstrumentResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorResultList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorResultListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorResultList Request from { metadata.Source }");
            try
            {
                // The list is scoped to the CalibratorId in the header.
                ICWSIResponse<ResultCollection> result = _producerClientController.GetCalibratorResultList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                ResultCollection resultCollection = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorResultList_cb;
                SendGetCalibratorResultListResponse(metadata, resultCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorResult request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorResultRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorResult Request from { metadata.Source }");
            try
            {
                // ResultId in the header selects the result.
                ICWSIResponse<Result> result = _producerClientController.GetCalibratorResult(
                    metadata.CalibratorId,
                    metadata.ResultId,
                    metadata.SourceGuid);
                // The local is named resultResult to avoid clashing with the controller response
                // held in 'result'.
                Result resultResult = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorResult_cb;
                SendGetCalibratorResultResponse(metadata, resultResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorResult request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorResultRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorResult Request from { metadata.Source }");
            try
            {
                // The result to delete is selected by ResultId in the header.
                ICWSIResponse result = _producerClientController.DeleteCalibratorResult(
                    metadata.CalibratorId,
                    metadata.ResultId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorResult_cb;
                SendDeleteCalibratorResultResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorData request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorDataRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorData Request from { metadata.Source }");
            try
            {
                // Data is read per calibrator, with no further id.
                ICWSIResponse<Data> result = _producerClientController.GetCalibratorData(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                Data data = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorData_cb;
                SendGetCalibratorDataResponse(metadata, data);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a AddCalibratorData request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveAddCalibratorDataRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received AddCalibratorData Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Data data = Serializer.GetPayload<Data>(message);

            try
            {
                ICWSIResponse result = _producerClientController.AddCalibratorData(
                    data,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.AddCalibratorData_cb;
                SendAddCalibratorDataResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorData request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorDataRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorData Request from { metadata.Source }");
            try
            {
                // The delete is scoped to the whole calibrator's data.
                ICWSIResponse result = _producerClientController.DeleteCalibratorData(
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorData_cb;
                SendDeleteCalibratorDataResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorFileList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorFileListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorFileList Request from { metadata.Source }");
            try
            {
                // The list is scoped to the CalibratorId in the header.
                ICWSIResponse<FileCollection> result = _producerClientController.GetCalibratorFileList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                FileCollection fileCollection = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorFileList_cb;
                SendGetCalibratorFileListResponse(metadata, fileCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorFile request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorFileRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorFile Request from { metadata.Source }");
            try
            {
                // The type is fully qualified so it is not confused with System.IO.File.
                ICWSIResponse<Domain.ClientApi.Entities.File> result = _producerClientController.GetCalibratorFile(
                    metadata.CalibratorId,
                    metadata.FileId,
                    metadata.SourceGuid);
                Domain.ClientApi.Entities.File file = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorFile_cb;
                SendGetCalibratorFileResponse(metadata, file);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a AddCalibratorFile request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveAddCalibratorFileRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received AddCalibratorFile Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Domain.ClientApi.Entities.File clientApiFile = Serializer.GetPayload<Domain.ClientApi.Entities.File>(message);

            try
            {
                // Adding returns the new FileCollectionItem, which is sent back as the reply
                // payload.
                ICWSIResponse<Domain.ClientApi.Entities.FileCollectionItem> result =
                    _producerClientController.AddCalibratorFile(
                        clientApiFile,
                        metadata.CalibratorId,
                        metadata.SourceGuid);
                Domain.ClientApi.Entities.FileCollectionItem fileCollectionItem = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.AddCalibratorFile_cb;
                SendAddCalibratorFileResponse(metadata, fileCollectionItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorFile request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorFileRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorFile Request from { metadata.Source }");
            try
            {
                // FileId in the header selects the file.
                ICWSIResponse result = _producerClientController.DeleteCalibratorFile(
                    metadata.CalibratorId,
                    metadata.FileId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorFile_cb;
                SendDeleteCalibratorFileResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DoesCalibratorInstrumentExist request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDoesCalibratorInstrumentExistRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received DoesCalibratorInstrumentExist Request from { metadata.Source }");
            // The instrument to look up arrives as a payload, not as an id. It is decoded outside
            // the try block.
            Instrument instrument = Serializer.GetPayload<Instrument>(message);

            try
            {
                // The matched instrument, if any, is returned as the payload. Existence is also
                // conveyed through Status.
                ICWSIResponse<Instrument> result = _producerClientController.DoesCalibratorInstrumentExist(
                    instrument,
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                Instrument instrumentResult = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DoesCalibratorInstrumentExist_cb;
                SendDoesCalibratorInstrumentExistResponse(metadata, instrumentResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a RefreshCalibratorInstrumentList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveRefreshCalibratorInstrumentListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received RefreshCalibratorInstrumentList Request from { metadata.Source }");
            try
            {
                // The refresh returns only a status, so the reply carries no list.
                ICWSIResponse result = _producerClientController.RefreshCalibratorInstrumentList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.RefreshCalibratorInstrumentList_cb;
                SendRefreshCalibratorInstrumentListResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorUserList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorUserListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorUserList Request from { metadata.Source }");
            try
            {
                // The list is scoped to the CalibratorId in the header.
                ICWSIResponse<UserCollection> result = _producerClientController.GetCalibratorUserList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                UserCollection userCollection = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorUserList_cb;
                SendGetCalibratorUserListResponse(metadata, userCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorUser request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorUserRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorUser Request from { metadata.Source }");
            try
            {
                // UserId in the header selects the user.
                ICWSIResponse<User> result = _producerClientController.GetCalibratorUser(
                    metadata.CalibratorId,
                    metadata.UserId,
                    metadata.SourceGuid);
                User user = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorUser_cb;
                SendGetCalibratorUserResponse(metadata, user);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a AddCalibratorUser request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveAddCalibratorUserRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received AddCalibratorUser Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            User user = Serializer.GetPayload<User>(message);

            try
            {
                ICWSIResponse result = _producerClientController.AddCalibratorUser(
                    user,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.AddCalibratorUser_cb;
                SendAddCalibratorUserResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a UpdateCalibratorUserList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveUpdateCalibratorUserListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received UpdateCalibratorUserList Request from { metadata.Source }");
            // The whole user collection arrives in one payload and is decoded outside the try
            // block.
            UserCollection userCollection = Serializer.GetPayload<UserCollection>(message);

            try
            {
                ICWSIResponse result = _producerClientController.UpdateCalibratorUserList(
                    userCollection,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.UpdateCalibratorUserList_cb;
                SendUpdateCalibratorUserListResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorUser request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorUserRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorUser Request from { metadata.Source }");
            try
            {
                // UserId in the header selects the user.
                ICWSIResponse result = _producerClientController.DeleteCalibratorUser(
                    metadata.CalibratorId,
                    metadata.UserId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorUser_cb;
                SendDeleteCalibratorUserResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DoesCalibratorInstrumentWithResultExist request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDoesCalibratorInstrumentWithResultExistRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received DoesCalibratorInstrumentWithResultExist Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Instrument instrument = Serializer.GetPayload<Instrument>(message);

            try
            {
                // Unlike DoesCalibratorInstrumentExist, this check returns only a status and no
                // instrument.
                ICWSIResponse result = _producerClientController.DoesCalibratorInstrumentWithResultExist(
                    instrument,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DoesCalibratorInstrumentWithResultExist_cb;
                SendDoesCalibratorInstrumentWithResultExistResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a SetCalibratorDatabaseInfo request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveSetCalibratorDatabaseInfoRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received SetCalibratorDatabaseInfo Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            DatabaseInfo databaseInfo = Serializer.GetPayload<DatabaseInfo>(message);

            try
            {
                ICWSIResponse result = _producerClientController.SetCalibratorDatabaseInfo(
                    databaseInfo,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.SetCalibratorDatabaseInfo_cb;
                SendSetCalibratorDatabaseInfoResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorReferenceList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorReferenceListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorReferenceList Request from { metadata.Source }");
            try
            {
                // The list is scoped to the CalibratorId in the header.
                ICWSIResponse<ReferenceCollection> result = _producerClientController.GetCalibratorReferenceList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);
                ReferenceCollection referenceCollection = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorReferenceList_cb;
                SendGetCalibratorReferenceListResponse(metadata, referenceCollection);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a GetCalibratorReference request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveGetCalibratorReferenceRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received GetCalibratorReference Request from { metadata.Source }");
            try
            {
                // ReferenceId in the header selects the reference.
                ICWSIResponse<Reference> result = _producerClientController.GetCalibratorReference(
                    metadata.CalibratorId,
                    metadata.ReferenceId,
                    metadata.SourceGuid);
                Reference reference = result.DtoResult;

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.GetCalibratorReference_cb;
                SendGetCalibratorReferenceResponse(metadata, reference);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a AddCalibratorReference request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveAddCalibratorReferenceRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received AddCalibratorReference Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Reference reference = Serializer.GetPayload<Reference>(message);

            try
            {
                ICWSIResponse result = _producerClientController.AddCalibratorReference(
                    reference,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.AddCalibratorReference_cb;
                SendAddCalibratorReferenceResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a UpdateCalibratorReference request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveUpdateCalibratorReferenceRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received UpdateCalibratorReference Request from { metadata.Source }");
            // The payload is decoded outside the try block, so a decode failure does not produce
            // an error reply from this method.
            Reference reference = Serializer.GetPayload<Reference>(message);

            try
            {
                // ReferenceId in the header selects the target. The payload supplies the new
                // content.
                ICWSIResponse result = _producerClientController.UpdateCalibratorReference(
                    reference,
                    metadata.CalibratorId,
                    metadata.ReferenceId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.UpdateCalibratorReference_cb;
                SendUpdateCalibratorReferenceResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a UpdateCalibratorReferenceList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveUpdateCalibratorReferenceListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;
            byte[] message = messageArgs.Message;

            Log.Debug($"Received UpdateCalibratorReferenceList Request from { metadata.Source }");
            // The whole reference collection arrives in one payload and is decoded outside the try
            // block.
            ReferenceCollection referenceCollection = Serializer.GetPayload<ReferenceCollection>(message);

            try
            {
                ICWSIResponse result = _producerClientController.UpdateCalibratorReferenceList(
                    referenceCollection,
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.UpdateCalibratorReferenceList_cb;
                SendUpdateCalibratorReferenceListResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorReference request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorReferenceRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorReference Request from { metadata.Source }");
            try
            {
                // Only the reference selected by ReferenceId is deleted.
                ICWSIResponse result = _producerClientController.DeleteCalibratorReference(
                    metadata.CalibratorId,
                    metadata.ReferenceId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorReference_cb;
                SendDeleteCalibratorReferenceResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Receive a DeleteCalibratorReferenceList request.
        /// </summary>
        /// <param name="messageArgs">
        ///   Hold the Metadata and the Serialized Message.
        /// </param>
        private void ReceiveDeleteCalibratorReferenceListRequest(CWSIMessageArgs messageArgs)
        {
            MessageMetadata metadata = messageArgs.MessageMetadata;

            Log.Debug($"Received DeleteCalibratorReferenceList Request from { metadata.Source }");
            try
            {
                // This deletes the calibrator's whole reference list. No ReferenceId is read.
                ICWSIResponse result = _producerClientController.DeleteCalibratorReferenceList(
                    metadata.CalibratorId,
                    metadata.SourceGuid);

                metadata.Status = result.Status;
                metadata.ClientMethod = ClientMethod.DeleteCalibratorReferenceList_cb;
                SendDeleteCalibratorReferenceListResponse(metadata);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                // no matter what we want to send a message back
                metadata.ClientMethod = ClientMethod.ClientError;
                // Any exception is reported as BadRequest.
                metadata.Status = new Status
                                      {
                                          Code = HttpStatusCode.BadRequest,
                                          Message = ex.Message
                                      };
                // BounceBack is skipped when the request came from this client's own id.
                if (!metadata.SourceGuid.Equals(ConnectionInfo.ClientId))
                {
                    metadata.BounceBack();
                }

                byte[] headerOnlyResult = Serializer.PackNoPayloadMessage(metadata);
                Send(headerOnlyResult);
            }
        }

        /// <summary>
        /// Send the ClientInfo for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="clientInfo">Client Info.</param>
        private void SendGetClientInfoResponse(MessageMetadata metadata, ClientInfo clientInfo)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            // The header and the DTO are packed into one frame. A null DTO is passed to the
            // serializer as it is.
            byte[] resultMessage = Serializer.PackMessage(metadata, clientInfo);
            Log.Debug("Sending ClientInfo back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the ApiVersionInfo for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendSetApiVersionResponse(MessageMetadata metadata)
        {
            // Replies to commands that return only a status carry a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the CalibratorInfoCollection for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="calibratorInfoCollection">Calibrator Info Collection.</param>
        private void SendGetCalibratorInfoListResponse(
            MessageMetadata metadata,
            CalibratorInfoCollection calibratorInfoCollection)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, calibratorInfoCollection);
            Log.Debug("Sending CalibratorInfoCollection back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the CalibratorInfo for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="calibratorInfo">Calibrator Info.</param>
        private void SendGetCalibratorInfoResponse(MessageMetadata metadata, CalibratorInfo calibratorInfo)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, calibratorInfo);
            Log.Debug("Sending CalibratorInfo back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the ReserveCalibrator for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendReserveCalibratorResponse(MessageMetadata metadata)
        {
            // Reserve replies carry a header only, so the outcome is in Status.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the ReleaseCalibrator for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendReleaseCalibratorResponse(MessageMetadata metadata)
        {
            // Release replies carry a header only, so the outcome is in Status.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Settings for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="settings">Settings.</param>
        private void SendGetCalibratorSettingsResponse(MessageMetadata metadata, Settings settings)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, settings);
            Log.Debug("Sending Settings back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the UpdateCalibratorSettings for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendUpdateCalibratorSettingsResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the SetCalibratorCommunication for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendSetCalibratorCommunicationResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Communication for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="communication">Communication.</param>
        private void SendGetCalibratorCommunicationResponse(MessageMetadata metadata, Communication communication)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, communication);
            Log.Debug("Sending Communication back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the InstrumentCollection for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="instrumentCollection">Instrument Collection.</param>
        private void SendGetCalibratorInstrumentListResponse(
            MessageMetadata metadata,
            InstrumentCollection instrumentCollection)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, instrumentCollection);
            Log.Debug("Sending InstrumentCollection back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the InstrumentCollectionItem for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="instrumentCollectionItem">Instrument Collection Item.</param>
        private void SendAddCalibratorInstrumentResponse(
            MessageMetadata metadata,
            InstrumentCollectionItem instrumentCollectionItem)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, instrumentCollectionItem);
            Log.Debug("Sending InstrumentCollectionItem back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteAllCalibratorInstruments for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteAllCalibratorInstrumentsResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Instrument for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="instrument">Instrument.</param>
        private void SendGetCalibratorInstrumentResponse(MessageMetadata metadata, Instrument instrument)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, instrument);
            Log.Debug("Sending Instrument back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the UpdateCalibratorInstrument for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendUpdateCalibratorInstrumentResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorInstrument for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorInstrumentResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the ResultCollection for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="resultCollection">Result Collection.</param>
        private void SendGetCalibratorResultListResponse(MessageMetadata metadata, ResultCollection resultCollection)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, resultCollection);
            Log.Debug("Sending ResultCollection back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Result for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="result">Result.</param>
        private void SendGetCalibratorResultResponse(MessageMetadata metadata, Result result)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, result);
            Log.Debug("Sending Result back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorResult for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorResultResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Data for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="data">Data.</param>
        private void SendGetCalibratorDataResponse(MessageMetadata metadata, Data data)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, data);
            Log.Debug("Sending Data back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the AddCalibratorData for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendAddCalibratorDataResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorData for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorDataResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the FileCollection for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="fileCollection">File Collection.</param>
        private void SendGetCalibratorFileListResponse(MessageMetadata metadata, FileCollection fileCollection)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, fileCollection);
            Log.Debug("Sending FileCollection back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the File for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="file">File.</param>
        private void SendGetCalibratorFileResponse(MessageMetadata metadata, Domain.ClientApi.Entities.File file)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, file);
            Log.Debug("Sending File back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the FileCollectionItem for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="fileCollectionItem">File Collection Item.</param>
        private void SendAddCalibratorFileResponse(
            MessageMetadata metadata,
            Domain.ClientApi.Entities.FileCollectionItem fileCollectionItem)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, fileCollectionItem);
            Log.Debug("Sending FileCollectionItem back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorFile for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorFileResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Instrument for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="instrument">Instrument.</param>
        private void SendDoesCalibratorInstrumentExistResponse(MessageMetadata metadata, Instrument instrument)
        {
            // This reuses the same packing as the instrument reply, with the matched instrument as
            // the payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, instrument);
            Log.Debug("Sending Instrument back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the RefreshCalibratorInstrumentList for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendRefreshCalibratorInstrumentListResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the UserCollection for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="userCollection">User Collection.</param>
        private void SendGetCalibratorUserListResponse(MessageMetadata metadata, UserCollection userCollection)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, userCollection);
            Log.Debug("Sending UserCollection back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the User for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="user">User.</param>
        private void SendGetCalibratorUserResponse(MessageMetadata metadata, User user)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, user);
            Log.Debug("Sending User back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the AddCalibratorUser for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendAddCalibratorUserResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the UpdateCalibratorUserList for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendUpdateCalibratorUserListResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorUser for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorUserResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DoesCalibratorInstrumentWithResultExist for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDoesCalibratorInstrumentWithResultExistResponse(MessageMetadata metadata)
        {
            // The existence result is conveyed only by Status.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the SetCalibratorDatabaseInfo for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendSetCalibratorDatabaseInfoResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the ReferenceCollection for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="referenceCollection">Reference Collection.</param>
        private void SendGetCalibratorReferenceListResponse(
            MessageMetadata metadata,
            ReferenceCollection referenceCollection)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, referenceCollection);
            Log.Debug("Sending ReferenceCollection back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the Reference for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="reference">Reference.</param>
        private void SendGetCalibratorReferenceResponse(MessageMetadata metadata, Reference reference)
        {
            // BounceBack must run before packing, because the packed header is what carries the
            // reply's addressing.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackMessage(metadata, reference);
            Log.Debug("Sending Reference back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the AddCalibratorReference for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendAddCalibratorReferenceResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the UpdateCalibratorReference for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendUpdateCalibratorReferenceResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the UpdateCalibratorReferenceList for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendUpdateCalibratorReferenceListResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorReference for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorReferenceResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Send the DeleteCalibratorReferenceList for the Client in the most minimal Form possible.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        private void SendDeleteCalibratorReferenceListResponse(MessageMetadata metadata)
        {
            // This reply carries a header and no payload.
            metadata.BounceBack();
            byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
            Log.Debug("Sending Metadata Only back to server");
            Send(resultMessage);
        }

        /// <summary>
        /// Compile all the route expressions from the methods matching a specific naming.
        /// </summary>
        private void CompileRoutingExpressions()
        {
            // Every ClientMethod except Empty gets a route when this class has a matching
            // non-public instance method named Receive{method}Request. Enum names that end in "Cb"
            // are filtered out by name before the method lookup.
            foreach (ClientMethod method in Enum.GetValues(typeof(ClientMethod)).Cast<ClientMethod>().Where(
                t => !t.Equals(ClientMethod.Empty) && !t.ToString().EndsWith("Cb")))
            {
                // The method is found by name, so renaming a Receive...Request handler or an enum
                // member silently drops its route. No error is raised.
                MethodInfo actionFunction = GetType()
                    .GetMethod(
                        $"Receive{method}Request",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                // Enum values with no handler, such as callback and error members, get no route
                // and are skipped here.
                if (actionFunction == null)
                {
                    continue;
                }

                // Each handler becomes a compiled Action bound to this instance, so routing a
                // message is a dictionary lookup plus a delegate call rather than a reflection
                // Invoke per message.
                ParameterExpression param = Expression.Parameter(typeof(CWSIMessageArgs), "msgArgs");
                Action<CWSIMessageArgs> expression = Expression.Lambda<Action<CWSIMessageArgs>>(
                        Expression.Call(Expression.Constant(this), actionFunction, param),
                        param)
                    .Compile();
                // Add throws on a duplicate key, so each ClientMethod can be registered only once
                // per instance.
                ClientMethodRoutes.Add(method, expression);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProducerClient" /> class.
        /// </summary>
        /// <param name="config">
        /// Holds the client configuration
        /// </param>
        /// <param name="producerClientController">
        /// Holds the producer client controller.
        /// </param>
        public ProducerClient(ICWSIClientConfiguration config, IProducerClientController producerClientController)
            : this(config, new ProtobufNetSerializer(config.ServerApiVersion), producerClientController)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProducerClient" /> class.
        /// </summary>
        /// <param name="config">
        /// Holds the client configuration
        /// </param>
        /// <param name="serializer">
        /// Holds the serializer.
        /// </param>
        /// <param name="producerClientController">
        /// Holds the producer client controller.
        /// </param>
        /// <param name="webSocketClient">
        /// Holds the websocket connection
        /// </param>
        /// <param name="connectionInfo">
        /// Holds the client connection information
        /// </param>
        /// <param name="logger">
        /// Holds the logger
        /// </param>
        public ProducerClient(
            ICWSIClientConfiguration config,
            ICWSISerializer serializer,
            IProducerClientController producerClientController,
            IWebSocketClient webSocketClient = null,
            ICWSIClientConnectionInfo connectionInfo = null,
            ICWSILogger logger = null)
            : base(config, serializer, webSocketClient, connectionInfo, logger)
        {
            // The controller must be assigned before the routes are compiled and before any
            // message arrives, because every compiled handler reads this field.
            _producerClientController = producerClientController;
            // This runs once per instance from the constructor. The compiled delegates capture
            // 'this' as a constant.
            CompileRoutingExpressions();
        }

        /// <summary>
        /// Routes a message to the correct method.
        /// </summary>
        /// <param name="args">The deserialized message with metadata.</param>
        protected override void Route(CWSIMessageArgs args)
        {
            MessageMetadata metadata = args.MessageMetadata;
            // Server-directed messages take priority. Any message with a ServerMethod set is sent
            // to the base routes and its ClientMethod is ignored.
            if (!metadata.ServerMethod.Equals(ServerMethod.Empty))
            {
                ServerMethodRoutes[metadata.ServerMethod].Invoke(args);
                return;
            }
            // A message with neither a server method nor a known client method is answered with a
            // header-only error reply, so the sender is not left waiting.
            if (metadata.ClientMethod.Equals(ClientMethod.Empty))
            {
                // ClientMethodId is formatted with the invariant culture so the log line reads the
                // same on every locale. "No Value" is logged when the id is absent.
                Log.Debug(
                    $"Returning Client Error for invalid ClientMethod : { (metadata.ClientMethodId.HasValue ? metadata.ClientMethodId.Value.ToString(CultureInfo.InvariantCulture) : "No Value") }");
                // The callback and error markers are set before BounceBack, so the reply travels
                // back to the sender flagged as a client error.
                metadata.SetCallbackForClientErrorReturn();
                // just bounce back the message to the client.
                metadata.BounceBack();
                byte[] resultMessage = Serializer.PackNoPayloadMessage(metadata);
                Send(resultMessage);
                return;
            }
            // Responses and server-side delivery errors arriving at a producer are only logged.
            // They are never dispatched to a handler and never answered, which avoids reply loops.
            if (IsCallback(metadata) || IsServerError(metadata))
            {
                // Status can be null on these messages, so the reason is read through a null
                // check.
                Log.Error(
                    $"Response could not be routed to Consumer destination {metadata.SourceGuid}. Reason {( metadata.Status == null ? "No Status" : metadata.Status.Message )}.");
                // Currently there is no available handling of responses and directed server errors (e.g. no end-points available). It is not possible to close the socket without proper caution.
                return;
            }
            // Reaching this point requires a non-empty, non-callback ClientMethod. The indexer
            // expects a route to exist for it.
            ClientMethodRoutes[metadata.ClientMethod].Invoke(args);
        }

        /// <summary>
        /// Check if message is a callback.
        /// The convention is as follows: Callbacks must follow the naming convention of {MethodName}_cb.
        /// </summary>
        /// <param name="metadata">The metadata to check for a callback flag..</param>
        /// <returns>true if contains callback.</returns>
        private static bool IsCallback(MessageMetadata metadata)
        {
            // This checks the enum name's suffix, so it relies on callback members keeping that
            // naming.
            return (metadata.ClientMethod.ToString().EndsWith("_cb"));
        }

        /// <summary>
        /// Indicates if the message is an error due to unable to resolve a destination.
        /// </summary>
        /// <param name="metadata">The message metadata.</param>
        /// <returns>True if messages is a server callback due to unable to resolve destinaton. False otherwise.</returns>
        private static bool IsServerError(MessageMetadata metadata)
        {
            // NotFound and Forbidden statuses are treated as server errors about an unresolved
            // destination. Any other status code is not.
            return metadata.Status != null
                   && (metadata.Status.Code.Equals(HttpStatusCode.NotFound)
                       || metadata.Status.Code.Equals(HttpStatusCode.Forbidden));
        }

        /// <summary>
        /// Property to get the connection information interface.
        /// </summary>
        ICWSIClientConnectionInfo IProducerClientAsync.ConnectionInfo => ConnectionInfo;

        /// <summary>
        /// Property to get the configuration interface.
        /// </summary>
        ICWSIClientConfiguration IProducerClientAsync.Configuration => Configuration;
        
        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing">
        ///     Boolean that indicates if other objects should dispose.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call is a no-op.
            if (Disposed)
            {
                return;
            }

            // The socket is released only on the explicit dispose path, not from a finalizer.
            if (disposing)
            {
                if (WebSocket != null)
                {
                    WebSocket.Dispose();
                }
            }

            // The flag is set even when disposing is false, so later calls return early.
            Disposed = true;
        }
    }
}
