// Stand-in for Amazon S3 (not the real service): s3rver on 127.0.0.1 with the bucket testorfobucket.
// Usage: node stubs/s3.js [PORT] [DIRECTORY]; PORT 0 takes a free one, DIRECTORY defaults to a new
// temporary folder. Prints "S3 listening on PORT" once it answers; point the program at it with
// AWS_ENDPOINT_URL_S3=http://127.0.0.1:PORT.
const S3rver = require('s3rver');
const fs = require('fs'), os = require('os'), path = require('path');

const port = Number(process.argv[2] || 4568);
const directory = process.argv[3] || fs.mkdtempSync(path.join(os.tmpdir(), 's3rver-'));
new S3rver({ address: '127.0.0.1', port, directory, silent: true, configureBuckets: [{ name: 'testorfobucket' }] })
  .run()
  .then(({ port }) => console.log(`S3 listening on ${port}`));
