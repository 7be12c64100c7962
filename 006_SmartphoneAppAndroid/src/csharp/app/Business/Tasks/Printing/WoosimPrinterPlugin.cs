/*
 * Sends print operations to a Woosim printer as one command byte stream over a Bluetooth stream
 * taken from the provider. Init must find the current printer and obtain its stream before Print
 * is called. Print walks the operations in order, adding text, paper feeds, new lines and images
 * to a Command buffer. It then writes all bytes at once and closes the stream. Signatures add
 * nothing, and barcodes have no branch, so neither appears in the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Android.Graphics;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework.Printing;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Framework;
using Smartphone.App.Android.UI.Widget;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public class WoosimPrinterPlugin
    {
        private IBluetoothProvider _provider;
        private BluetoothDevice _device;
        private Stream _stream;

        public WoosimPrinterPlugin(IBluetoothProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Returns false when the provider has no current printer; _stream then stays unset.
        /// </summary>
        public async Task<bool> Init()
        {
            _device = _provider.GetCurrentDevice(DeviceType.BluetoothPrinter);
            if (_device != null)
            {
                _stream = _provider.GetStream(DeviceType.BluetoothPrinter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Main print method. Executes string, image and barcode operation printing.
        /// </summary>
        /// <param name="operations">Print operations collection.</param>
        /// <returns>Success state.</returns>
        public async Task<bool> Print(IEnumerable<IPrintOperation> operations)
        {
            // All operations go into this buffer first, so nothing reaches the printer unless
            // every operation has been processed.
            var command = new Command();

            foreach (var op in operations)
            {
                if (op is PrintStringOperation)
                {
                    PrintString(command, op as PrintStringOperation);
                }
                // A string operation matches none of these types, so after the text is written the
                // chain below does nothing more for it.
                if (op is PrintWhitespaceOperation)
                {
                    var pwo = op as PrintWhitespaceOperation;
                    // Only the low 8 bits of the height reach the feed command because of the byte
                    // cast.
                    command.Feed((byte)pwo.Height);
                }
                else if (op is PrintNewLineOperation)
                {
                    command.NewLine();
                }
                else if (op is PrintSignatureOperation)
                {
                }
                else if (op is PrintImageOperation)
                {
                    DrawImage(command, op as PrintImageOperation);
                }
            }

            var bytes = command.GetBytes();
            // If Init was not called or found no device, _stream is null, the write throws inside
            // this try and Print returns false.
            try
            {
                _stream.Write(bytes, 0, bytes.Length);
                // The stream is closed after every print, so a later Print needs a stream that is
                // still open.
                _stream.Close();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// Prints the white space.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="pwo">The PWO.</param>
        private void PrintWhiteSpace(Command command, PrintWhitespaceOperation pwo)
        {
            command.Feed((byte)pwo.Height);
        }

        /// <summary>
        /// Prints the string.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="printStringOperation">The print string operation.</param>
        private void PrintString(Command command, PrintStringOperation printStringOperation)
        {
            // All text is left-justified with no formatting; any alignment on the operation is not
            // passed on.
            command.WriteText(printStringOperation.Text, Justification.Left, FormatOptions.None);
        }

        /// <summary>
        /// DOes print image
        /// </summary>
        /// <param name="entity">Image print operation.</param>
        private void DrawImage(Command command, PrintImageOperation entity)
        {
            Bitmap bitmap = null;
            int rId = 0;

            // Image bytes are fetched, blocking, even when a resource name is given. Decoded bytes
            // win, and the named drawable is only used when the bytes are empty.
            var imageBytes = ImageHelpers.GetImage(entity.ImageConfig).Result;

            global::Android.Content.Res.Resources resources = global::Android.App.Application.Context.Resources;
            if (entity.ResourceName != null)
            {
                // The extension is removed for the drawable lookup, then a lowercase name is tried
                // if the exact one is not found.
                var imageName = entity.ResourceName.Replace(".png", "");
                rId = resources.GetIdentifier(imageName, "drawable", global::Android.App.Application.Context.PackageName);
                if (rId == 0)
                {
                    rId = resources.GetIdentifier(imageName.ToLower(), "drawable", global::Android.App.Application.Context.PackageName);
                }
            }

            if (imageBytes != null && imageBytes.Length > 0)
            {
                bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            }
            else
            {
                // With no resource name, rId is still 0 here.
                bitmap = BitmapFactory.DecodeResource(resources, rId);
            }

            if (bitmap != null)
            {
                command.WriteImage(bitmap);
            }
        }

        private void PrintSignature()
        {
        }
    }
}
